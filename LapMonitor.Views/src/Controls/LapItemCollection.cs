using Atom.Core;

namespace LapMonitor.Views.Controls
{
    /// <summary>
    ///     A collection of <see
    ///         cref="LapItem" />
    /// </summary>
    public class LapItemCollection : NotifiableCollection<LapItem>
    {
        /// <summary>
        ///     Gets the index of the <see cref="LapItem" /> with the specified
        ///     <paramref name="lapNumber" />
        /// </summary>
        /// <param name="lapNumber"></param>
        /// <returns>The index or -1 not found</returns>
        public int GetLapIndex(int lapNumber)
        {
            // Position counts from the first item in list order, matching Items' indexer.
            var index = 0;
            foreach (var li in Items)
            {
                if (li.LapNumber == lapNumber)
                    return index;
                index++;
            }

            return -1;
        }

        /// <summary>
        /// A lap whose number is already present is dropped without error, so Add and Insert leave
        /// the collection unchanged for duplicates.
        /// </summary>
        protected override void InsertItem(int index, LapItem item)
        {
            if (ContainsLapItem(item.LapNumber) == false)
                base.InsertItem(index, item);
        }

        /// <summary>
        /// Linear scan by lap number; the first match wins.
        /// </summary>
        private bool ContainsLapItem(int lapNumber)
        {
            foreach (var li in Items)
            {
                if (li.LapNumber == lapNumber)
                    return true;
            }

            return false;
        }
    }
}
