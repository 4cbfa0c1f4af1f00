using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ShredderUIWpf.Common.Model
{
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public SortableObservableCollection()
        {
        }

        public SortableObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <summary>
        /// Sorts in place with Move, so bound views keep their items and only see them move. Equal
        /// items keep their order.
        /// </summary>
        public void Sort(IComparer<T> comparer)
        {
            var sorted = this.OrderBy(u => u, comparer).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int index = i;
                while (!EqualityComparer<T>.Default.Equals(this[index], sorted[i]))
                {
                    index++;
                }
                if (index != i)
                {
                    Move(index, i);
                }
            }
        }
    }
}
