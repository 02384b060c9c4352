/*
 * Stores tabs of type T in an observable collection typed to the interface, so bound views see
 * each addition, and hands them back as T.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace FenraRo.Models
{
    public class TabsList<T> where T : ITabModel
    {
        public ObservableCollection<ITabModel> Tabs { get; private set; } = new ObservableCollection<ITabModel>();

        /// <summary>
        /// Appends without clearing, so repeated calls accumulate tabs.
        /// </summary>
        public void SetTabs(IEnumerable<T> tabs)
        {
            foreach (var tab in tabs)
            {
                Tabs.Add( tab );
            }
        }

        /// <summary>
        /// Casts on each enumeration; an item of another ITabModel type added to Tabs directly
        /// would throw here.
        /// </summary>
        public IEnumerable<T> Content { get => Tabs.Cast<T>(); }
    }
}
