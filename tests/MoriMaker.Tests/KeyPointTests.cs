/*
 * Checks that KeyPoint's scale steps add up only while the point is selected, that deselecting
 * commits the current location as the new base, that out-of-range steps are ignored, and that
 * rotation keeps a pending zoom.
 */
using System;
using System.Drawing;
using Xunit;

namespace MoriMaker.Tests
{
    public class KeyPointTests
    {
        [Fact]
        public void ZoomIsPendingUntilDeselectCommitsIt()
        {
            KeyPoint kp = new KeyPoint(new Point(10, 10));
            // The point is not selected yet, so this step does nothing; once it is selected, step
            // 1 gives scale 2, so (10,10) becomes (20,20).
            kp.Zoom(Point.Empty, 1);
            Assert.Equal(new Point(10, 10), kp.Location);
            kp.IsSelected = true;
            kp.Zoom(Point.Empty, 1);
            Assert.Equal(new Point(20, 20), kp.Location);
            kp.IsSelected = false;
            Assert.Equal(new Point(20, 20), kp.Location);
            kp.IsSelected = true;
            kp.Zoom(Point.Empty, 1);
            Assert.Equal(new Point(40, 40), kp.Location);
        }

        [Fact]
        public void ZoomStepLeavingTheRangeIsDropped()
        {
            KeyPoint kp = new KeyPoint(new Point(10, 10)) { IsSelected = true };
            // Scale 1-1=0 is dropped, 8.9 gives 9.9 so 10 becomes 99, and a further 0.5 would give
            // 10.4, so it is dropped too.
            kp.Zoom(Point.Empty, -1);
            Assert.Equal(new Point(10, 10), kp.Location);
            kp.Zoom(Point.Empty, 8.9);
            kp.Zoom(Point.Empty, 0.5);
            Assert.Equal(new Point(99, 99), kp.Location);
        }

        [Fact]
        public void RotateBakesAPendingZoomAndAddsUpTheAngle()
        {
            KeyPoint kp = new KeyPoint(new Point(0, 10)) { IsSelected = true };
            kp.Zoom(Point.Empty, 1);
            kp.Rotate(Point.Empty, Math.PI / 2);
            Assert.Equal(new Point(-20, 0), kp.Location);
            kp.Rotate(Point.Empty, Math.PI / 2);
            Assert.Equal(new Point(0, -20), kp.Location);
        }
    }
}
