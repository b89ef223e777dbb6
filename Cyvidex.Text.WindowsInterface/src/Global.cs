/*
 * Holds the Windows interface's shared state: the open documents, the filter list, the current
 * process and the word-listing settings. Global's static constructor fills in Wordlister's
 * settings, but reading Wordlister alone does not run it, so those fields keep null or default
 * values until some other Global member is first used. OpenFiles chooses a file dialog by runtime
 * and returns the selected paths.
 */
using System;
using System.Diagnostics;

using Cyvidex.Text;
using Cyvidex.Text.Filters;

namespace Cyvidex.Text
{
    public static class Global
    {
        public static DocumentList Files = new DocumentList();
        public static FilterList Filters = new FilterList();

        public static Process Process = Process.GetCurrentProcess();
        /// <summary>
        /// Setting the priority class can throw, for example without permission; the exception is
        /// swallowed so the process keeps its current priority.
        /// </summary>
        public static void Boost()
        {
            try { Process.PriorityClass = ProcessPriorityClass.High; }
            catch { }
        }

        internal static bool AdvancedSelectFilesView = false;

        static Global()
        {
            // Words are scanned left to right, with letters and digits as word characters.
            Wordlister.SegmenterLogic = new Cyvidex.Text.Segmentation.SegmenterLogic
                (FlowDirection.LeftToRight, Segmentation.Customization.CharMethods.IsLetterOrDigit);
            // Adds apostrophe and hyphen as extra word characters when the character before them,
            // in the scan's direction, is a letter or digit, as in "students'" and "e-mail".
            Wordlister.SegmenterLogic.CharacterCheck.Extensions.Add("'-", Segmentation.RelativePosition.Following, Segmentation.Customization.CharMethods.IsLetterOrDigit);
            Wordlister.SegmenterLogic.CountSentences = true;
            Wordlister.Cluster = false; Wordlister.ClusterSize = 2;

            Wordlister.ShowLengthsOfTypes = false;
        }

        public static string[] OpenFiles()
        {
            if (!Runtime.Mono)
            {
                // Outside Mono the Vista_Api dialog is used; its argument is true when the OS
                // major version is below 6.
                var dialog = new Vista_Api.OpenFileDialog(System.Environment.OSVersion.Version.Major < 6);
                dialog.Multiselect = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    return dialog.FileNames;
            }
            else
            {
                var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Multiselect = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    return dialog.FileNames;
            }
            // Reached when either dialog returns anything but OK, so callers must handle null.
            return null;
        }

        public static class Wordlister
        {
            public static Cyvidex.Text.Segmentation.SegmenterLogic SegmenterLogic;

            public static bool Cluster;
            public static int ClusterSize;
            public static bool ShowLengthsOfTypes;
        }
    }
}
