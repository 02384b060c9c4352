/*
 * Models one job offer returned by a search, read from JSON by Json.NET through the JsonProperty
 * names and bound to views through PropertyChanged. Raw fields such as Functions,
 * Responsibilities, MinSalary, MaxSalary, PublicationDate and Company feed the computed values
 * Description, Salary, IsNew, DaysFromPublication and CompanyFullName. Each raw setter returns
 * early when the value is unchanged; otherwise it raises the computed names it feeds and then its
 * own. Salary is the one computed value that is cached, in its backing field, and the constructor
 * seeds that field blank so the first read builds it. Two results are equal exactly when their
 * UrlId values match.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace FenraRo.Models
{
    public class SearchResult : INotifyPropertyChanged
    {
        private string name;
        private string company;
        private string iconUrl;
        private string functions;
        private string responsabilities;
        private bool seen;
        private string date;
        private bool check;
        private bool applied;
        private DateTime publicationDate;
        private string urlId;
        private string awId;
        private string postulantId;
        private string level;
        private string areas;
        private string adSlug;
        private string timeSincePublication;
        private string minSalary;
        private string maxSalary;
        /// <summary>
        /// Cache for Salary; a blank value means it has not been built yet.
        /// </summary>
        private string salary;
        private bool isFavorite;

        [JsonProperty("puesto")]
        public string Name
        {
            get => name;
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Name)));
            }
        }

        [JsonProperty("empresaRs")]
        public string Company
        {
            get => company;
            set
            {
                if (string.Equals(company, value, StringComparison.Ordinal))
                    return;
                company = value;
                // CompanyFullName falls back to a placeholder when Company is blank, so it is
                // refreshed together with Company.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(CompanyFullName)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Company)));
            }
        }

        [JsonProperty("logoanuncio")]
        public string IconUrl
        {
            get => iconUrl;
            set
            {
                if (string.Equals(iconUrl, value, StringComparison.Ordinal))
                    return;
                iconUrl = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IconUrl)));
            }
        }

        [JsonProperty("funciones")]
        public string Functions
        {
            get => functions;
            set
            {
                if (string.Equals(functions, value, StringComparison.Ordinal))
                    return;
                functions = value;
                // Description is built from Functions and Responsibilities, so a change to either
                // one refreshes it.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Description)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Functions)));
            }
        }

        [JsonProperty("responsabilidades")]
        public string Responsibilities
        {
            get => responsabilities;
            set
            {
                if (string.Equals(responsabilities, value, StringComparison.Ordinal))
                    return;
                responsabilities = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Description)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Responsibilities)));
            }
        }

        public string Description
        {
            get => this.GetDescription();
            set
            {
                // The description is computed, so a set value is not kept; a differing one only
                // raises the change.
                if (string.Equals(Description, value, StringComparison.Ordinal))
                    return;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Description)));
            }
        }

        /// <summary>
        /// Without a JsonProperty name, Json.NET maps Seen, Check and Applied by their own property
        /// names.
        /// </summary>
        [DefaultValue(false)]
        public bool Seen
        {
            get => seen;
            set
            {
                if (seen == value)
                    return;
                seen = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Seen)));
            }
        }

        [JsonProperty("diasFp")]
        public string Date
        {
            get => date;
            set
            {
                if (string.Equals(date, value, StringComparison.Ordinal))
                    return;
                date = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Date)));
            }
        }

        [DefaultValue(false)]
        public bool Check
        {
            get => check;
            set
            {
                if (check == value)
                    return;
                check = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Check)));
            }
        }

        [DefaultValue(false)]
        public bool Applied
        {
            get => applied;
            set
            {
                if (applied == value)
                    return;
                applied = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Applied)));
            }
        }

        [JsonProperty("fechaPublicacion")]
        public DateTime PublicationDate
        {
            get => publicationDate;
            set
            {
                if (DateTime.Equals(publicationDate, value))
                    return;
                publicationDate = value;
                // IsNew and DaysFromPublication read PublicationDate together with the clock;
                // their change events fire only when PublicationDate is set, not as time passes.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsNew)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(DaysFromPublication)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(PublicationDate)));
            }
        }

        [JsonProperty("idAnuncioWeb")]
        public string UrlId
        {
            get => urlId;
            set
            {
                if (string.Equals(urlId, value, StringComparison.Ordinal))
                    return;
                urlId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(UrlId)));
            }
        }

        [JsonProperty("awid")]
        public string AwId
        {
            get => awId;
            set
            {
                if (string.Equals(awId, value, StringComparison.Ordinal))
                    return;
                awId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(AwId)));
            }
        }

        [JsonProperty("idpostulante")]
        [DefaultValue("")]
        public string PostulantId
        {
            get => postulantId;
            set
            {
                if (string.Equals(postulantId, value, StringComparison.Ordinal))
                    return;
                postulantId = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(PostulantId)));
            }
        }

        [DefaultValue("")]
        public string Level
        {
            get => level;
            set
            {
                if (string.Equals(level, value, StringComparison.Ordinal))
                    return;
                level = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Level)));
            }
        }

        [DefaultValue("")]
        public string Areas
        {
            get => areas;
            set
            {
                if (string.Equals(areas, value, StringComparison.Ordinal))
                    return;
                areas = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Areas)));
            }
        }

        [JsonProperty("slugAviso")]
        public string AdSlug
        {
            get => adSlug;
            set
            {
                if (string.Equals(adSlug, value, StringComparison.Ordinal))
                    return;
                adSlug = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(AdSlug)));
            }
        }

        /// <summary>
        /// Stored text set from outside; it is independent of PublicationDate, and setting
        /// PublicationDate does not change it.
        /// </summary>
        public string TimeSincePublication
        {
            get => timeSincePublication;
            set
            {
                if (string.Equals(timeSincePublication, value, StringComparison.Ordinal))
                    return;
                timeSincePublication = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(TimeSincePublication)));
            }
        }


        [JsonProperty("salarioMin")]
        public string MinSalary
        {
            get => minSalary;
            set
            {
                if (string.Equals(minSalary, value, StringComparison.Ordinal))
                    return;
                minSalary = value;
                // Salary is raised here, but its cached text is kept while it is non-blank; it is
                // rebuilt from MinSalary and MaxSalary only after Salary is set to blank.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Salary)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(MinSalary)));
            }
        }

        [JsonProperty("salarioMax")]
        public string MaxSalary
        {
            get => maxSalary;
            set
            {
                if (string.Equals(maxSalary, value, StringComparison.Ordinal))
                    return;
                maxSalary = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Salary)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(MaxSalary)));
            }
        }

        public string Salary
        {
            get
            {
                // Builds the text on the first read while the field is blank or whitespace, then
                // keeps it; this read does not raise PropertyChanged.
                if (string.IsNullOrWhiteSpace(salary))
                    salary = this.GetSalary();
                return salary;
            }
            set
            {
                if (string.Equals(salary, value, StringComparison.Ordinal))
                    return;
                salary = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Salary)));
            }
        }

        /// <summary>
        /// JsonIgnore keeps IsFavorite out of both reading and writing JSON, so it only holds a
        /// value set in code.
        /// </summary>
        [JsonIgnore]
        public bool IsFavorite
        {
            get => isFavorite;
            set
            {
                if (isFavorite == value)
                    return;
                isFavorite = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsFavorite)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public SearchResult()
        {
            // These assignments go through the setters; setting Salary to "" leaves the cache
            // blank, so the first read of Salary calls GetSalary.
            this.PostulantId = "";
            this.Salary = "";
            this.Level = "";
        }

        private string GetSalary()
        {
            try
            {
                // Both bounds must be present, or the offer shows as unspecified; int.Parse throws
                // on non-numeric text, and the catch below turns that into the same fallback.
                if (this.MinSalary != null && this.MaxSalary != null)
                {
                    int intMinSalary = int.Parse(this.MinSalary);
                    int intMaxSalary = int.Parse(this.MaxSalary);
                    // A bound of 0 or 1 counts as missing: Min "1200" with Max "1" gives "$ 1200",
                    // Min "0" with Max "5000" gives "$ 5000", and both in {0, 1} gives "Sin
                    // especificar".
                    if (intMaxSalary == 0 || intMaxSalary == 1)
                    {
                        if (intMinSalary == 0 || intMinSalary == 1)
                            return "Sin especificar";
                        return "$ " + intMinSalary.ToString();
                    }
                    if (intMinSalary == 0 || intMinSalary == 1)
                        return "$ " + intMaxSalary.ToString();
                    // With both bounds set, the raw strings are joined rather than the parsed
                    // numbers, so Min "1000" and Max "2000" give "$ 1000 - $ 2000".
                    return "$ " + this.MinSalary + " - $ " + this.MaxSalary;
                }
                return "Sin especificar";
            }
            catch (Exception ex)
            {
                return "Sin especificar";
            }
        }

        /// <summary>
        /// Each part is trimmed, and a part that is just "." is skipped. A leading dot is removed
        /// and a newline still follows Functions. Functions "Diseñar" with Responsibilities "Liderar"
        /// gives "Diseñar\nLiderar". If both parts are empty, the result is "SIN DESCRIPCIÓN".
        /// </summary>
        private string GetDescription()
        {
            try
            {
                string structuredDescription = "";
                // IsNullOrWhiteSpace is checked first, so the trimmed text has at least one
                // character and indexing [0] cannot fail; the "." check skips a part made of a
                // lone dot.
                if (!string.IsNullOrWhiteSpace(this.Functions) && !this.Functions.Trim().Equals("."))
                    structuredDescription = (!this.Functions.Trim()[0].Equals('.') ? this.Functions.Trim() : this.Functions.Trim().Remove(0, 1)) + "\n";
                if (!string.IsNullOrWhiteSpace(this.Responsibilities) && !this.Responsibilities.Trim().Equals("."))
                    structuredDescription += !this.Responsibilities.Trim()[0].Equals('.') ? this.Responsibilities.Trim() : this.Responsibilities.Trim().Remove(0, 1);
                if (structuredDescription.Equals(""))
                    structuredDescription = "SIN DESCRIPCIÓN";
                return structuredDescription;
            }
            catch (Exception ex)
            {
                // Any exception while building the text falls back to the same placeholder as an
                // empty description.
                return "SIN DESCRIPCIÓN";
            }
        }

        public bool IsNew
        {
            get
            {
                // default(DateTime) marks a date that was never set, and such a date never counts
                // as new. Otherwise the offer is new while it is under 3 days old by local time:
                // published 2.5 days ago gives true and 3.2 days ago gives false, while a date
                // ahead of now gives a negative span and also true.
                return !this.PublicationDate.Equals(default(DateTime)) && (DateTime.Now - this.PublicationDate).TotalDays < 3.0;
            }
        }

        public int DaysFromPublication
        {
            get
            {
                // Partial days round up, so 1.2 days ago gives 2 and 0.1 days ago gives 1; an
                // unset date gives 0.
                return !this.PublicationDate.Equals(default(DateTime)) ? (int)Math.Ceiling((DateTime.Now - this.PublicationDate).TotalDays) : 0;
            }
        }

        public string CompanyFullName
        {
            get
            {
                // A null, empty or whitespace-only Company shows as "Anónimo".
                return !string.IsNullOrWhiteSpace(this.Company) ? this.Company : "Anónimo";
            }
        }

        /// <summary>
        /// Identity depends only on UrlId, so list and hash lookups treat two offers with the same
        /// UrlId as the same offer.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            SearchResult searchResult = obj as SearchResult;
            if (searchResult == null)
                return false;
            return this.UrlId == searchResult.UrlId;
        }

        /// <summary>
        /// Hashes UrlId so the hash agrees with Equals; a null UrlId hashes to 0, and two results
        /// whose UrlId is null are also equal under Equals.
        /// </summary>
        public override int GetHashCode() => UrlId?.GetHashCode() ?? 0;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Raises nothing when no handler is attached.
            this.PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
