/*
 * Extends the generic item model with a search term and a StartWithFields flag.
 */
using FenraRo.Core.Model;

namespace FenraRo.Modelos
{
    public class FilterModel<TItem> : GenericModel<TItem>
    {
        public FilterModel()
        {
        }

        public bool StartWithFields { get; set; }
        public string SearchTerm { get; set; }
    }
}
