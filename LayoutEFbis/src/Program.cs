using System;
using System.IO;
using System.Windows.Forms;

namespace LayoutEFbis
{
    /// <summary>
    /// The program's start: the main window, opening the job file given as argument (the .svs2
    /// and .svs file association starts the program with "%1").
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(MainWindow(args));
        }

        /// <summary>
        /// Form1's paths are taken from the working directory when Form1 is first used, so the
        /// program's folder becomes the working directory first (the shell may start it
        /// elsewhere); a job path given relative to the old one is made full before.
        /// </summary>
        internal static Form1 MainWindow(string[] args)
        {
            string job = args.Length > 0 ? Path.GetFullPath(args[0]) : null;
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            return job != null ? new Form1(job) : new Form1();
        }
    }
}
