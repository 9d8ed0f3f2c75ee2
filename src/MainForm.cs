using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace MoriMaker
{
    /// <summary>
    /// Canvas for the figure, a box for the base text and a box for the result, which is made
    /// anew and written to the file on every tick of the timer.
    /// </summary>
    class MainForm : Form
    {
        /// <summary>
        /// The figure's points in the order they were placed; the line runs through them so.
        /// </summary>
        internal readonly List<KeyPoint> keyPoints = new List<KeyPoint>();
        internal readonly TextBox baseTextBox = new TextBox { Dock = DockStyle.Top };
        internal readonly TextBox resultBox = new TextBox { Dock = DockStyle.Right, Width = 400, Multiline = true, ReadOnly = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new Font("ＭＳ Ｐゴシック", 12) };
        private readonly PictureBox canvas = new PictureBox { Dock = DockStyle.Fill, BackColor = Color.White };
        private readonly Timer timer = new Timer();
        private readonly string fileName;
        private readonly int? distance;

        /// <summary>
        /// fileName null writes no file; distance null converts in fit-row mode.
        /// </summary>
        public MainForm(string fileName, int interval, int? distance)
        {
            this.fileName = fileName;
            this.distance = distance;
            this.Text = "MoriMaker";
            this.Size = new Size(900, 600);
            this.Controls.Add(this.canvas);
            this.Controls.Add(this.resultBox);
            this.Controls.Add(this.baseTextBox);
            this.canvas.MouseDown += this.Canvas_MouseDown;
            this.canvas.MouseMove += this.Canvas_MouseMove;
            this.canvas.MouseUp += this.Canvas_MouseUp;
            this.canvas.Paint += this.Canvas_Paint;
            this.MouseWheel += this.MainForm_MouseWheel;
            this.timer.Interval = interval;
            this.timer.Tick += this.Timer_Tick;
            this.timer.Start();
        }

        internal void Canvas_MouseDown(object sender, MouseEventArgs e)
        {
            KeyPoint hit = this.keyPoints.FirstOrDefault(x => x.GetRectangle().Contains(e.Location));
            if (e.Button == MouseButtons.Left)
            {
                if (hit != null)
                {
                    hit.IsCaptured = true;
                }
                else
                {
                    this.keyPoints.Add(new KeyPoint(e.Location));
                }
            }
            else if (e.Button == MouseButtons.Right && hit != null)
            {
                hit.IsSelected = !hit.IsSelected;
            }
            this.canvas.Invalidate();
        }

        internal void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            foreach (KeyPoint kp in this.keyPoints.Where(x => x.IsCaptured))
            {
                kp.Location = e.Location;
                this.canvas.Invalidate();
            }
        }

        internal void Canvas_MouseUp(object sender, MouseEventArgs e)
        {
            this.keyPoints.ForEach(x => x.IsCaptured = false);
        }

        /// <summary>
        /// Zooms the selected points about their centre, or rotates them with Shift held.
        /// </summary>
        internal void MainForm_MouseWheel(object sender, MouseEventArgs e)
        {
            List<KeyPoint> selected = this.keyPoints.Where(x => x.IsSelected).ToList();
            if (selected.Count == 0) return;
            Point center = new Point((int)selected.Average(x => x.Location.X), (int)selected.Average(x => x.Location.Y));
            int sign = Math.Sign(e.Delta);
            foreach (KeyPoint kp in selected)
            {
                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    kp.Rotate(center, sign * Math.PI / 36);
                }
                else
                {
                    kp.Zoom(center, sign * 0.1);
                }
            }
            this.canvas.Invalidate();
        }

        private void Canvas_Paint(object sender, PaintEventArgs e)
        {
            if (this.keyPoints.Count > 1) e.Graphics.DrawLines(Pens.Black, this.keyPoints.Select(x => x.Location).ToArray());
            foreach (KeyPoint kp in this.keyPoints)
            {
                e.Graphics.DrawRectangle(kp.IsSelected ? Pens.Red : Pens.Blue, kp.GetRectangle());
            }
        }

        /// <summary>
        /// Every whole-pixel point on the straight segments between consecutive key points, one
        /// a step along the longer axis, so that every row's Y is met.
        /// </summary>
        private Point[] GetPath()
        {
            List<Point> path = new List<Point>();
            for (int i = 1; i < this.keyPoints.Count; i++)
            {
                Point d = this.keyPoints[i] - this.keyPoints[i - 1];
                int steps = Math.Max(Math.Abs(d.X), Math.Abs(d.Y));
                for (int s = 0; s < steps; s++)
                {
                    path.Add(this.keyPoints[i - 1] + new Point(d.X * s / steps, d.Y * s / steps));
                }
            }
            if (this.keyPoints.Count > 0) path.Add(this.keyPoints[this.keyPoints.Count - 1].Location);
            return path.ToArray();
        }

        /// <summary>
        /// Converts the figure and the base text, shows the result and writes it to the file.
        /// TextMaker disposes its font after one call, so each tick takes a new one.
        /// </summary>
        internal void Timer_Tick(object sender, EventArgs e)
        {
            TextMaker maker = new TextMaker();
            string text = (this.distance == null)
                ? maker.GetText(null, this.GetPath(), this.baseTextBox.Text)
                : maker.GetText(null, this.GetPath(), this.baseTextBox.Text, this.distance.Value);
            text = text.Replace("\n", Environment.NewLine);
            this.resultBox.Text = text;
            if (this.fileName != null) File.WriteAllText(this.fileName, text);
        }
    }
}
