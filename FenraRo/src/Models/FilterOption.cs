/*
 * A bindable filter choice read from JSON through Newtonsoft, with the keys "msg", "slug" and
 * "cant" mapped onto its properties. Each setter raises PropertyChanged only when the stored value
 * really changes. Equality and hashing go by Slug alone, so name, count and selection never affect
 * whether two options match.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;

namespace FenraRo.Models
{
    public class FilterOption : INotifyPropertyChanged
    {

        private string name;
        [JsonProperty("msg")]
        public string Name
        {
            get { return name; }
            set
            {
                // An ordinal comparison, so a change in letter case counts as a change and raises
                // the event, while setting null over null does not.
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;

                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string slug;
        [JsonProperty("slug")]
        public string Slug
        {
            get { return slug; }
            set
            {
                if (string.Equals(slug, value, StringComparison.Ordinal))
                    return;

                slug = value;
                OnPropertyChanged(nameof(Slug));
            }
        }

        private string resultsCountWithFilterOption;
        /// <summary>
        /// The count is kept as the string received and is never parsed here.
        /// </summary>
        [JsonProperty("cant")]
        public string ResultsCountWithFilterOption
        {
            get { return resultsCountWithFilterOption; }
            set
            {
                if (string.Equals(resultsCountWithFilterOption, value, StringComparison.Ordinal))
                    return;

                resultsCountWithFilterOption = value;
                OnPropertyChanged(nameof(ResultsCountWithFilterOption));
            }
        }

        private bool isSelected;
        /// <summary>
        /// This has no JSON key attribute, so by Newtonsoft's default it is read and written under
        /// its own property name.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                    return;

                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public FilterOption()
        {
            // On a new instance the field is already false, so this assignment returns early and
            // raises no event.
            IsSelected = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            FilterOption filterOptionObject = obj as FilterOption;

            if (filterOptionObject == null)
            {
                return false;
            }

            // Two options whose Slug values are both null count as equal.
            return string.Equals(Slug, filterOptionObject.Slug);
        }

        /// <summary>
        /// This agrees with Equals, since a null Slug hashes to 0.
        /// </summary>
        public override int GetHashCode() => Slug?.GetHashCode() ?? 0;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler that is removed between the null check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
