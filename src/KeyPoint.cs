/*
 * Models one draggable control point that keeps a committed location and, while selected, a
 * pending point that drags, rotations and zooms update as a preview. Selecting copies the location
 * into the pending point. Deselecting or CommitTranslate writes the pending point back and resets
 * scale and angle. Rotate and Zoom both compute from the committed location, so switching from one
 * to the other first folds the current preview into the location.
 */
using System;
using System.Drawing;

namespace MoriMaker
{
    class KeyPoint
    {
        public const int Radius = 5;
        public static readonly Size PointSize = new Size(10, 10);
        private Point location;
        private bool isSelected;
        private const double radianMax = double.MaxValue / 2;
        private const double radianMin = double.MinValue / 2;
        /// <summary>
        /// Total angle in radians since the last commit; Rotate adds to it and recomputes from the
        /// unchanged location rather than rotating the preview again.
        /// </summary>
        private double radian;
        private const double magniMax = 10;
        private const double magniMin = 0.1;
        private double magni;

        private Rectangle locationRec;

        private Point translatedPt = Point.Empty;
        public Point Location
        {
            // While selected, reads and writes go to the pending point, so a drag moves only the
            // preview until CommitTranslate runs.
            get { return (isSelected)? this.translatedPt : this.location; }
            set
            {
                if (this.IsSelected)
                {
                    this.translatedPt = value;
                }
                else
                {
                    this.location = value;
                }
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                // Only the false-to-true change seeds the pending point, so setting true twice
                // keeps a drag in progress.
                if (!this.isSelected && value)
                {
                    this.translatedPt = this.location;
                }
                else if (this.IsSelected && !value)
                {
                    CommitTranslate();
                }
                this.isSelected = value;
            }
        }

        public bool IsCaptured { get; set; }

        public KeyPoint()
        {
            Location = Point.Empty;
            locationRec = new Rectangle(location.X, location.Y, KeyPoint.PointSize.Width, KeyPoint.PointSize.Height);
            this.IsSelected = false;
            this.IsCaptured = false;
            InitializeZoom();
            InitializeRotate();
        }

        public KeyPoint(Point pt)
            : this()
        {
            Location = pt;
        }

        public Rectangle GetRectangle()
        {
            // Centres the hit box on the point, which assumes Radius is half of PointSize.
            this.locationRec.X = Location.X - Radius;
            this.locationRec.Y = Location.Y - Radius;
            return this.locationRec;
        }

        public void Rotate(Point pt, double dRadian)
        {
            if (!IsSelected) return;
            // A step that would leave the range is dropped, not clamped.
            if (radianMin < this.radian + dRadian && this.radian + dRadian < radianMax) this.radian += dRadian;
            // A pending zoom is folded into the location and the scale reset to 1, so rotation
            // pivots the zoomed position; the pre-selection location is not kept.
            if (this.magni != 1)
            {
                InitializeZoom();
                this.location = this.translatedPt;
            }
            // Rotates the offset from the pivot; location (10,0), pivot (0,0) and total angle π/2
            // give (0,10) after truncation to int.
            double offsetX = (location.X - pt.X);
            double offsetY = (location.Y - pt.Y);
            double rotatedX = offsetX * Math.Cos(this.radian) - offsetY * Math.Sin(this.radian);
            double rotatedY = offsetX * Math.Sin(this.radian) + offsetY * Math.Cos(this.radian);
            translatedPt.X = (int)(rotatedX + pt.X);
            translatedPt.Y = (int)(rotatedY + pt.Y);
        }

        public void Zoom(Point basePt, double dmag)
        {
            if (!isSelected) return;
            // Scale stays strictly between 0.1 and 10; a step crossing either bound is ignored, so
            // magni never reaches 0 or turns negative.
            if (KeyPoint.magniMin < this.magni + dmag && this.magni + dmag < KeyPoint.magniMax) this.magni += dmag;
            if (this.radian != 0)
            {
                InitializeRotate();
                this.location = this.translatedPt;
            }
            // Scales the offset from basePt; location (20,10), basePt (10,10) and magni 1.5 give
            // (25,10).
            translatedPt.X = (int)((location.X - basePt.X) * this.magni) + basePt.X;
            translatedPt.Y = (int)((location.Y - basePt.Y) * this.magni) + basePt.Y;
        }

        public void CommitTranslate()
        {
            // Resetting scale and angle makes the next Rotate or Zoom start from the new location
            // instead of reapplying the old totals.
            this.location = this.translatedPt;
            InitializeZoom();
            InitializeRotate();
        }

        private void InitializeZoom()
        {
            this.magni = 1;
        }

        private void InitializeRotate()
        {
            this.radian = 0;
        }

        /// <summary>
        /// These operators read Location, so on a selected point they use the pending position.
        /// </summary>
        public static Point operator + (KeyPoint kp1, KeyPoint kp2)
        {
            return new Point(kp1.Location.X + kp2.Location.X, kp1.Location.Y + kp2.Location.Y); 
        }

        public static Point operator +(KeyPoint kp, Point p)
        {
            return new Point(kp.Location.X + p.X,kp.Location.Y + p.Y);
        }

        public static Point operator -(KeyPoint kp1, KeyPoint kp2)
        {
            return new Point(kp1.Location.X - kp2.Location.X, kp1.Location.Y - kp2.Location.Y);
        }

        public static Point operator -(KeyPoint kp,Point p)
        {
            return new Point(kp.Location.X - p.X,kp.Location.Y - p.Y);
        }
    }
}
