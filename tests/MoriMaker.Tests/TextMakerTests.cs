/*
 * Calls GetText on short straight paths to check how a gap is filled with spaces, that fit-row
 * mode skips points too close to the last character, that distance mode puts a character on the
 * final point, and that text of line breaks alone gives an empty result.
 */
using System.Drawing;
using Xunit;

namespace MoriMaker.Tests
{
    public class TextMakerTests
    {
        // 'a' is 10 px wide here, a half-width space 5 and a full-width one 16.
        [Theory]
        [InlineData(42, "a　　b")]
        [InlineData(47, "a　　 b")]
        [InlineData(45, "a　　 b")]
        [InlineData(52, "a　　　b")]
        public void GapIsFilledWithFullWidthSpacesAndOneChosenFromTheRest(int x, string expected)
        {
            // At x=42 the gap after a is 32 px, exactly two full-width spaces; at 47 it is 37 px,
            // which is two full-width spaces plus a half-width one.
            Assert.Equal(expected, new TextMaker().GetText(null, new[] { new Point(0, 0), new Point(x, 0) }, "ab"));
        }

        [Fact]
        public void FitRowSkipsPointsWhoseCellOverlapsAPlacedCharacter()
        {
            Assert.Equal("a　b", new TextMaker().GetText(null, new[] { new Point(0, 0), new Point(5, 0), new Point(26, 0) }, "ab"));
        }

        [Fact]
        public void DistanceModePlacesACharacterOnTheLastPoint()
        {
            Assert.Equal("a　　b", new TextMaker().GetText(null, new[] { new Point(0, 0), new Point(42, 0) }, "ab", 20));
            Assert.Equal("a", new TextMaker().GetText(null, new[] { new Point(0, 0) }, "a", 20));
        }

        [Fact]
        public void TextOfLineBreaksOnlyGivesNothing()
        {
            Point[] path = { new Point(0, 0), new Point(30, 0) };
            Assert.Equal("", new TextMaker().GetText(null, path, "\n"));
            Assert.Equal("", new TextMaker().GetText(null, path, "\n", 20));
        }
    }
}
