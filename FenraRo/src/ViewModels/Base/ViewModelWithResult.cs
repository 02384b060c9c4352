using System;

namespace FenraRo.ViewModels.Base
{
    /// <summary>
    /// A view model that hands a result back to the page that opened it; the navigation service
    /// sets OnResultAction before the page shows.
    /// </summary>
    public abstract class ViewModelWithResult<T> : ViewModelBase
    {
        public Action<T> OnResultAction { get; set; }
    }
}
