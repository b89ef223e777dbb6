using System.Collections.Generic;
using System.IO;

namespace Cyvidex.Text.WindowsInterface
{
    partial class StatisticsCache
    {
        /// <summary>
        /// Builds the overall entry, named by file, and one entry per text of the table, named by
        /// its file name, in the table's slot order, which is how the grid numbers its text columns.
        /// </summary>
        public void Refresh()
        {
            overall = new Entry(file, grid.frequencyList, grid);
            entries = new List<Entry>();
            if (grid.table == null)
                return;
            for (int i = 0; i < grid.table.count; i++)
            {
                var entry = grid.table.entries[i];
                if (entry.value != null)
                    entries.Add(new Entry(Path.GetFileName(entry.key.Uri), entry.value, grid));
            }
        }
    }
}
