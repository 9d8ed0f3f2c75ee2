/*
 * Drives MainForm by calling its mouse, wheel and timer handlers with hand-built event arguments,
 * then runs the program's entry point with switches and checks both the written file and the
 * shutdown started after the window closes. Parallel runs are off because the last test changes
 * PATH and hooks Application.Idle, and both belong to the whole process.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MoriMaker.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// A down and then an up at one spot: the left button adds a key point on an empty spot,
        /// the right button toggles selection on a hit, and the up releases any capture.
        /// </summary>
        private static void Press(MainForm form, MouseButtons button, int x, int y)
        {
            form.Canvas_MouseDown(null, new MouseEventArgs(button, 1, x, y, 0));
            form.Canvas_MouseUp(null, new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>
        /// Places a V through (0,0), (38,38) and (76,0), with the middle point 38 px below the
        /// ends, then sets the base text.
        /// </summary>
        private static void DrawV(MainForm form, string text)
        {
            Press(form, MouseButtons.Left, 0, 0);
            Press(form, MouseButtons.Left, 38, 38);
            Press(form, MouseButtons.Left, 76, 0);
            form.baseTextBox.Text = text;
        }

        [Fact]
        public void DrawsDragsSelectsAndZoomsTheFigure()
        {
            using (MainForm form = new MainForm(null, 1000, null))
            {
                Press(form, MouseButtons.Left, 10, 10);
                Press(form, MouseButtons.Left, 50, 10);
                Press(form, MouseButtons.Left, 90, 90);
                // (92,88) falls on the point at (90,90), so this captures it; the move drags it to
                // (90,10), and once the up has released it, a further move changes nothing.
                form.Canvas_MouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, 92, 88, 0));
                form.Canvas_MouseMove(null, new MouseEventArgs(MouseButtons.Left, 0, 90, 10, 0));
                form.Canvas_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, 90, 10, 0));
                form.Canvas_MouseMove(null, new MouseEventArgs(MouseButtons.None, 0, 200, 200, 0));
                Assert.Equal(new[] { new Point(10, 10), new Point(50, 10), new Point(90, 10) }, form.keyPoints.Select(x => x.Location));

                Press(form, MouseButtons.Right, 10, 10);
                Press(form, MouseButtons.Right, 50, 10);
                // A delta of 120 gives sign +1 and a zoom step of 0.1 about the selected points'
                // centre (30,10), so each point moves 2 px outward, to 8 and 52.
                form.MainForm_MouseWheel(null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
                Assert.Equal(new[] { new Point(8, 10), new Point(52, 10) }, form.keyPoints.Take(2).Select(x => x.Location));
                // Right clicks at the new spots deselect both points and commit their zoom; with
                // nothing selected, the next wheel event returns early.
                Press(form, MouseButtons.Right, 8, 10);
                Press(form, MouseButtons.Right, 52, 10);
                Assert.DoesNotContain(form.keyPoints, x => x.IsSelected);
                form.MainForm_MouseWheel(null, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120));
                Assert.Equal(new[] { new Point(8, 10), new Point(52, 10), new Point(90, 10) }, form.keyPoints.Select(x => x.Location));
            }
        }

        [Fact]
        public void FitRowLaysTheTextAlongTheDrawnLine()
        {
            using (MainForm form = new MainForm(null, 1000, null))
            {
                DrawV(form, "abcde");
                form.Timer_Tick(null, EventArgs.Empty);
                // The V reaches three output rows: a and e share the top row and c sits alone at
                // the bottom. An empty base text gives an empty result.
                Assert.Equal("a　　　　e\n　 b　　d\n　　 c", form.resultBox.Text);
                form.baseTextBox.Text = "";
                form.Timer_Tick(null, EventArgs.Empty);
                Assert.Equal("", form.resultBox.Text);
            }
        }

        [Fact]
        public void DistanceSpacesTheCharactersAlongTheLine()
        {
            using (MainForm form = new MainForm(null, 1000, 20))
            {
                DrawV(form, "abcdefgh");
                form.Timer_Tick(null, EventArgs.Empty);
                // At distance 20 only a to f fit along the V, so g and h do not appear.
                Assert.Equal("a　　　　f\n　b　　 e\n　　c d", form.resultBox.Text);
            }
        }

        [Fact]
        public void SwitchesReachTheWindowAndShutdownRunsAfterItCloses()
        {
            // A fresh temporary folder holds the output file, the script first on PATH, and the
            // files that script writes.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "out.txt");
            string stub = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/shutdown"));
            // Runs the stand-in first on PATH and keeps what it prints.
            File.WriteAllText(Path.Combine(dir, "shutdown"), "#!/bin/sh\n" + stub + " \"$@\" > " + dir + "/part && mv " + dir + "/part " + dir + "/said\n");
            // The script must be executable to run as shutdown; it writes to part and then renames
            // it, so said only exists once it is complete.
            Process.Start("chmod", "+x " + dir + "/shutdown").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            Stopwatch watch = Stopwatch.StartNew();
            // Runs whenever the message loop is idle: first it draws the V in the window Main
            // opened, then it closes that window once the timer has written the file, or after ten
            // seconds.
            EventHandler idle = (s, e) =>
            {
                MainForm form = Application.OpenForms.OfType<MainForm>().First();
                if (form.keyPoints.Count == 0) DrawV(form, "abcdefgh");
                else if (File.Exists(file) || watch.ElapsedMilliseconds > 10000) form.Close();
            };
            Application.Idle += idle;
            try
            {
                // Main gets shutdown, distance 20, the output file and a 50 ms interval; Invoke
                // returns only after the window closes.
                typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-s", "-d", "20", "-n", file, "-i", "50" } });
            }
            finally
            {
                Application.Idle -= idle;
                Environment.SetEnvironmentVariable("PATH", path);
            }
            Assert.Equal("a　　　　f\n　b　　 e\n　　c d", File.ReadAllText(file));
            // The shutdown process is started but not waited for, so this polls for up to about
            // five seconds.
            for (int i = 0; i < 50 && !File.Exists(dir + "/said"); i++) System.Threading.Thread.Sleep(100);
            Assert.Equal("shutdown: /s /t 0\n", File.ReadAllText(dir + "/said"));
        }
    }
}
