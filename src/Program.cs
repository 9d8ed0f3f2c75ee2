/*
 * Reads the command-line switches into a timer interval, an output file, a character distance and
 * a shutdown flag, then runs MainForm and, if asked, starts a system shutdown once the window has
 * closed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MoriMaker
{
    /// <summary>
    /// Reads the switches of CommandLineParam and runs the main window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            int interval = 1000;
            string name = null;
            int? distance = null;
            bool shutDown = false;
            for (int i = 0; i < args.Length; i++)
            {
                // Switches that take a value consume the next argument through ++i, and unknown
                // arguments are skipped; of FitRow and Distance, the later one wins.
                switch (args[i])
                {
                    case CommandLineParam.Interval: interval = int.Parse(args[++i]); break;
                    case CommandLineParam.Name: name = args[++i]; break;
                    case CommandLineParam.FitRow: distance = null; break;
                    case CommandLineParam.Distance: distance = int.Parse(args[++i]); break;
                    case CommandLineParam.ShutDown: shutDown = true; break;
                }
            }
            Application.EnableVisualStyles();
            Application.Run(new MainForm(name, interval, distance));
            if (shutDown) Process.Start("shutdown", "/s /t 0");
        }
    }
}
