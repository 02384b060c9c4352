/*
 * Holds one news article for data binding and raises PropertyChanged only when a stored value
 * really changes. Each setter compares the old and new values first and returns early on a match,
 * so assigning an equal value raises nothing. The derived read-only properties keep no state of
 * their own and are recomputed on every read. For that reason, the setter of the value they depend
 * on raises their names before its own, so bound views refresh them as well. Every event goes
 * through OnPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenraRo.Utils.Syndication;
using Xamarin.Forms;

namespace FenraRo.Models.News
{
    public class NewsDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the plain properties; tags starts out null, while images and links
        /// below start as empty lists.
        /// </summary>
        private string id;
        private string title;
        private string description;
        private string imageCreatedBy;
        private string font;
        private string body;
        private List<string> tags;
        private DateTime date;
        private string subtitle;

        public string Id
        {
            get => id;
            set
            {
                if (string.Equals(id, value, StringComparison.Ordinal))
                    return;
                id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                    return;
                title = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
            }
        }

        public string Description
        {
            get => description;
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal))
                    return;
                description = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Description)));
            }
        }

        /// <summary>
        /// Starts as an empty list, so HasImages, Image and HasImage can be read before any
        /// assignment.
        /// </summary>
        private List<ImageItem> images = new List<ImageItem>();
        public List<ImageItem> Images
        {
            get => images;
            set
            {
                // Equals here compares list references, so adding to or removing from the current
                // list raises nothing; assign a new list to refresh HasImages, Image and HasImage.
                if (Equals(images, value))
                    return;
                images = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasImages)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Image)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasImage)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Images)));
            }
        }

        /// <summary>
        /// Requires Images to be non-null, since Any throws on a null list.
        /// </summary>
        public bool HasImages => Images.Any();

        /// <summary>
        /// The first image stands for the article; with an empty list this is null, which makes
        /// HasImage false.
        /// </summary>
        public ImageItem Image => HasImages ? Images.First() : null;

        public bool HasImage => Image != null;

        public string ImageCreatedBy
        {
            get => imageCreatedBy;
            set
            {
                if (string.Equals(imageCreatedBy, value, StringComparison.Ordinal))
                    return;
                imageCreatedBy = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasImageCreatedBy)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ImageCreatedBy)));
            }
        }

        /// <summary>
        /// Null, empty and whitespace-only names all count as absent, so " " gives false.
        /// </summary>
        public bool HasImageCreatedBy => !string.IsNullOrWhiteSpace(ImageCreatedBy);

        public string Font
        {
            get => font;
            set
            {
                if (string.Equals(font, value, StringComparison.Ordinal))
                    return;
                font = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasFont)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Font)));
            }
        }

        public bool HasFont => !string.IsNullOrWhiteSpace(Font);

        public string Body
        {
            get => body;
            set
            {
                if (string.Equals(body, value, StringComparison.Ordinal))
                    return;
                body = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HtmlBody)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Body)));
            }
        }

        public string HtmlBody
        {
            // Wraps Body in a full HTML page whose style scales every img to the page width; the
            // doubled braces are literal braces in the interpolated string, and a null Body yields
            // an empty body element.
            get => $"<!DOCTYPE html><html><head><style>img {{ width:100%; }}</style></head><body>{Body}</body></html>";
        }

        public List<string> Tags
        {
            get => tags;
            set
            {
                if (Equals(tags, value))
                    return;
                tags = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Tag)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Tags)));
            }
        }

        /// <summary>
        /// Returns the first tag and requires Tags to hold at least one entry, because First throws
        /// on an empty list and a null Tags fails as well.
        /// </summary>
        public string Tag => Tags.First();

        public DateTime Date
        {
            get => date;
            set
            {
                // DateTime.Equals compares ticks only, so two values that differ just in Kind
                // count as equal and raise nothing.
                if (DateTime.Equals(date, value))
                    return;
                date = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Date)));
            }
        }

        public string Subtitle
        {
            get => subtitle;
            // The setter is internal, so only code in the same assembly can change Subtitle.
            internal set
            {
                if (string.Equals(subtitle, value, StringComparison.Ordinal))
                    return;
                subtitle = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Subtitle)));
            }
        }

        /// <summary>
        /// Starts empty, so HasLinks reads false before Links is ever assigned.
        /// </summary>
        private List<LinkItem> links = new List<LinkItem>();
        public List<LinkItem> Links
        {
            get => links;
            set
            {
                if (Equals(links, value))
                    return;
                links = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasLinks)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Links)));
            }
        }

        public bool HasLinks => Links.Any();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // With no subscribers, the null-conditional call does nothing.
            this.PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
