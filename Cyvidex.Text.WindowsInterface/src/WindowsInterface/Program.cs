using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Cyvidex.Text;
using System.Threading;
using System.Resources;
using Cyvidex.Text.Filters;
using System.Diagnostics;
using System.Globalization;

namespace Cyvidex.Text.WindowsInterface
{
    static class Program
    {
        static Version MinimumMonoVersion = new Version(2, 2);
        
        static void CheckMono()
        {
            if (Runtime.Mono && Runtime.MonoVersion < MinimumMonoVersion)
            {
                Console.WriteLine("This program requires Mono 2.2 or above!");

                // Cancel is the default button, so pressing Enter quits rather than accepting the
                // degraded drawing.
                var r = MessageBox.Show(
                    "This program requires Mono 2.2 or above to render tables properly.\n" +
                    "You are using " + Runtime.MonoDisplayName + ". Would you like to continue despite buggy\n" +
                    "drawing behaviour you will experience?", "Mono Version Warning",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

                switch (r)
                {
                    case DialogResult.Cancel:

                        Console.WriteLine(
                            "You can download and install the latest Mono from:\n\n" +
                            "http://www.mono-project.com/Downloads\n"
                            );

                        // Exit ends the process with code 1 before the break runs; choosing OK, or
                        // closing the box, falls through and starts the program anyway.
                        Environment.Exit(1);
                        break;
                }
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            CheckMono();

            // Both culture and UI culture are set before any window is built, so formatting and
            // resources use en-GB.
            Thread.CurrentThread.CurrentCulture = Culture;
            Thread.CurrentThread.CurrentUICulture = Culture;

            try
            {
                // Setting High can throw without enough rights, and the empty catch lets startup
                // go on at normal priority.
                System.Diagnostics.Process.GetCurrentProcess().PriorityClass =
                    System.Diagnostics.ProcessPriorityClass.High;
            }
            catch
            {
            }

            // Add filters to our global list
            try
            {
                // A missing or malformed Filters.xml is shown as a message, and startup goes on
                // with the global filter list empty.
                Global.Filters.AddRange(FilterList.Load("Filters.xml"));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, UserInterface.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Configure runtime
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Start program
            Application.Run(new Main());
        }

        /// <summary>
        /// Each read builds a new CultureInfo instance.
        /// </summary>
        static CultureInfo Culture { get { return new CultureInfo("en-GB"); } }
    }
}
