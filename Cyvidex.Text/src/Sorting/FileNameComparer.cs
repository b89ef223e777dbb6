namespace Cyvidex.Sorting
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Compares two paths by their file names alone.
    /// </summary>
    public class FileNameComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            return String.Compare(Path.GetFileName(x), Path.GetFileName(y));
        }
    }
}
