using System;
using System.Drawing;

namespace MoriMaker
{
    /// <summary>
    /// Holds a committed location plus a pending rotated or zoomed position; the pending one is
    /// what Location returns while selected and becomes the committed one when selection ends.
    /// </summary>
    class KeyPoint
    {
        public const int r = 5;
        public static readonly Size PointSize = new Size(10, 10);
        private Point location;
        private bool isSelected;
        private const double max = double.MaxValue / 2;
        private const double min = double.MinValue / 2;
        private double rd;
        private const double magniMax = 10;
        private const double magniMin = 0.1;
        private double magni;

        private Rectangle locationRec;

        private Point rotatedPt = Point.Empty;
        public Point Location
        {
            // While selected, reads and writes go to the pending point, so a drag moves only the
            // preview until ComitTranslate runs.
            get { return (isSelected)? this.rotatedPt : this.location; }
            set
            {
                if (this.IsSelected)
                {
                    this.rotatedPt = value;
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
                // Entering selection seeds the pending point from the committed one; leaving it
                // commits, so clearing the flag must go through this setter.
                if (!this.isSelected && value != false)
                {
                    this.rotatedPt = this.location;
                }
                else if (this.IsSelected && !value)
                {
                    ComitTranslate();
                }
                this.isSelected = value;
            }
        }

        public bool IsCaptured { get; set; }

        public KeyPoint()
        {
            Location = Point.Empty;
            // Built from the field, not the property, while the point is still unselected, so it
            // starts at the origin.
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
            // Centres the hit box on the point, which assumes r is half of PointSize.
            this.locationRec.X = Location.X - r;
            this.locationRec.Y = Location.Y - r;
            return this.locationRec;
        }

        public void Rotate(Point pt, double r)
        {
            if (!IsSelected) return;
            // Angle accumulates in radians from the committed location, so each call rotates the
            // original point by the total angle rather than compounding rounding error.
            if (min < this.rd + r && this.rd + r < max) this.rd += r;
            // A pending zoom is baked into the committed location first, because rotation and zoom
            // are both measured from that location and cannot be held at once.
            if (this.magni != 1)
            {
                InitializeZoom();
                this.location = this.rotatedPt;
            }
            double targetX = (location.X - pt.X);
            double targetY = (location.Y - pt.Y);
            double centerX = targetX * Math.Cos(this.rd) - targetY * Math.Sin(this.rd);
            double centerY = targetX * Math.Sin(this.rd) + targetY * Math.Cos(this.rd);
            // Truncation toward zero, so a result of -0.7 becomes 0, not -1.
            rotatedPt.X = (int)(centerX + pt.X);
            rotatedPt.Y = (int)(centerY + pt.Y);
        }

        public void Zoom(Point basePt, double dmag)
        {
            if (!isSelected) return;
            // A step that would leave the open range 0.1 to 10 is dropped whole; for example 9.8
            // plus 0.5 keeps 9.8.
            if (KeyPoint.magniMin < this.magni + dmag && this.magni + dmag < KeyPoint.magniMax) this.magni += dmag;
            // Mirrors Rotate: a pending rotation is committed before scaling starts from a factor
            // of the current magni.
            if (this.rd != 0)
            {
                InitializeRotate();
                this.location = this.rotatedPt;
            }
            rotatedPt.X = (int)((location.X - basePt.X) * this.magni) + basePt.X;
            rotatedPt.Y = (int)((location.Y - basePt.Y) * this.magni) + basePt.Y;
        }

        public void ComitTranslate()
        {
            this.location = this.rotatedPt;
            InitializeZoom();
            InitializeRotate();
        }

        private void InitializeZoom()
        {
            this.magni = 1;
        }

        private void InitializeRotate()
        {
            this.rd = 0;
        }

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
