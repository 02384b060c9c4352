using System;
using System.ComponentModel;
using SQLite;

namespace FenraRo.Models
{
    /// <summary>
    /// A favourite ad kept on the device, one row per UrlId.
    /// </summary>
    public class DBSearchResult : INotifyPropertyChanged
    {
        private bool isFavorite = true;

        [PrimaryKey]
        public string UrlId { get; set; }

        public string Name { get; set; }

        public string Company { get; set; }

        public string IconUrl { get; set; }

        public string Description { get; set; }

        public DateTime PublicationDate { get; set; }

        public string TimeSincePublication { get; set; }

        /// <summary>
        /// The ad is no longer open for applications.
        /// </summary>
        public bool Closed { get; set; }

        /// <summary>
        /// Stored rows are favourites; the list flips it before un-favouriting.
        /// </summary>
        [Ignore]
        public bool IsFavorite
        {
            get => isFavorite;
            set
            {
                if (isFavorite == value)
                    return;
                isFavorite = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsFavorite)));
            }
        }

        /// <summary>
        /// Same rule as SearchResult: less than three days old.
        /// </summary>
        [Ignore]
        public bool IsNew => (DateTime.Now - PublicationDate).TotalDays < 3.0;

        [Ignore]
        public int DaysFromPublication => (int)Math.Ceiling((DateTime.Now - PublicationDate).TotalDays);

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
