/*
 * Holds a job-ad search response and the query objects that build its request URLs. Search carries
 * the "data" results, the "filter" data, the total as the "ntotal" string and an ISearchParam;
 * Search<T> adds a "list" array. Each ISearchParam class fills a buscadorAvisos URL through
 * string.Format with the token as {0}. The classes differ only in the fixed area or nivel value
 * and in whether SearchAttribute becomes the query.
 */
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace FenraRo.Models
{
    public class Search
    {
        [JsonProperty("data")]
        public List<SearchResult> SearchResults { get; set; }

        [JsonProperty("filter")]
        public SearchResultFilter ResultFilters { get; set; }

        [JsonProperty("ntotal")]
        public string AdAmount { get; set; }

        public ISearchParam SearchParam { get; set; }
    }

    public class Search<T> : Search
    {
        [JsonProperty("list")]
        public List<T> ObjectResponse { get; set; } = new List<T>();
    }


    class AllResultsSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }
        /// <summary>
        /// Uses only the token; SearchAttribute never reaches the URL.
        /// </summary>
        public string GetUrlToSearch(string token)
        {
            return string.Format("https://api.jobboard.example/app/buscadorAvisos?token={0}", token);
        }
    }

    public class CompanyAdsItSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }

        /// <summary>
        /// Private, so code outside the class must supply the search attribute to construct one.
        /// </summary>
        private CompanyAdsItSearchParam() 
        { }

        public CompanyAdsItSearchParam(string searchAttribute)
        {
            SearchAttribute = searchAttribute;
        }

        public string GetUrlToSearch(string token)
        {
            // SearchAttribute is inserted as given; a null value gives an empty query, because
            // string.Format writes null arguments as empty text.
            return string.Format("https://api.jobboard.example/app/buscadorAvisos?token={0}&query={1}&areas={2}", token, SearchAttribute, "tecnologias-de-la-informacion");
        }
    }

    public class CompanyAdsManagerialSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }

        private CompanyAdsManagerialSearchParam()
        { }

        public CompanyAdsManagerialSearchParam(string searchAttribute)
        {
            SearchAttribute = searchAttribute;
        }

        public string GetUrlToSearch(string token)
        {
            // Same shape as the IT variant, with a nivel filter in place of the area.
            return string.Format("https://api.jobboard.example/app/buscadorAvisos?token={0}&query={1}&nivel={2}", token, SearchAttribute, "gerente");
        }
    }

    public class CompanyAdsProfessionalSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }

        private CompanyAdsProfessionalSearchParam()
        { }

        public CompanyAdsProfessionalSearchParam(string searchAttribute)
        {
            SearchAttribute = searchAttribute;
        }

        public string GetUrlToSearch(string token)
        {
            return string.Format("https://api.jobboard.example/app/buscadorAvisos?token={0}&query={1}&nivel={2}", token, SearchAttribute, "profesional");
        }
    }

    public class ItSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }
        /// <summary>
        /// Format template in which {0} takes the token and {1} the fixed area; a template without
        /// {1} just leaves out the area, and a null one makes string.Format throw.
        /// </summary>
        private readonly string url;

        public ItSearchParam()
        {
            url = "https://api.jobboard.example/app/buscadorAvisos?token={0}&areas={1}";
        }

        /// <summary>
        /// Caller-supplied template; a placeholder of {2} or higher throws FormatException, because
        /// only two arguments are passed.
        /// </summary>
        public ItSearchParam(string url)
        {
            this.url = url;
        }

        public string GetUrlToSearch(string token)
        {
            // SearchAttribute is not used; only the token and the area fill the template.
            return string.Format(url, token, "tecnologias-de-la-informacion");
        }
    }

    class ManagerialSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }
        private readonly string url;

        public ManagerialSearchParam()
        {
            // Same default template as ProfessionalSearchParam; the two differ only in the nivel
            // value filled into {1}.
            url = "https://api.jobboard.example/app/buscadorAvisos?token={0}&nivel={1}";
        }

        public ManagerialSearchParam(string url)
        {
            this.url = url;
        }

        public string GetUrlToSearch(string token)
        {
            return string.Format(url, token, "gerente");
        }
    }

    class ProfessionalSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }
        private readonly string url;

        public ProfessionalSearchParam()
        {
            url = "https://api.jobboard.example/app/buscadorAvisos?token={0}&nivel={1}";
        }

        public ProfessionalSearchParam(string url)
        {
            this.url = url;
        }

        public string GetUrlToSearch(string token)
        {
            return string.Format(url, token, "profesional");
        }
    }

    public class QuerySearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }

        private QuerySearchParam()
        { }

        public QuerySearchParam(string searchAttribute)
        {
            SearchAttribute = searchAttribute;
        }

        public string GetUrlToSearch(string token)
        {
            // Free-text search; SearchAttribute is URL-escaped, and a null value gives an empty query.
            return string.Format("https://api.jobboard.example/app/buscadorAvisos?token={0}&query={1}", token, System.Uri.EscapeDataString(SearchAttribute ?? ""));
        }
    }
}
