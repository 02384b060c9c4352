/*
 * Holds a title and URL that only same-assembly code can set; each setter raises PropertyChanged
 * only when the value really changes.
 */
using System;
using System.ComponentModel;

namespace FenraRo.Utils.Syndication
{
    public class LinkItem : INotifyPropertyChanged
    {
        private string _title;
        public string Title
        {
            get => _title;
            internal set
            {
                // Ordinal compare: a case-only change like "a" to "A" notifies; null over null
                // does not.
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        private string _url;
        public string Url
        {
            get => _url;
            internal set
            {
                if (string.Equals(_url, value, StringComparison.Ordinal)) return;
                _url = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Url)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Local copy keeps a handler unsubscribed on another thread after the null check from
            // causing a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, eventArgs);
            }
        }
    }
}
