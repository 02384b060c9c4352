/*
 * Builds a job-search URL by appending a caller-supplied filter string after the token query
 * parameter.
 */
namespace FenraRo.Models.SearchParams
{
    public class CustomFiltersSearchParam : ISearchParam
    {
        public string SearchAttribute { get; set; }

        public CustomFiltersSearchParam()
        {
        }

        public string GetUrlToSearch(string token)
        {
            // SearchAttribute is appended as is, with no separator or encoding added; a null value
            // appends nothing.
            return $"https://api.jobsearch.example/app/buscadorAvisos?token={token}" + SearchAttribute;
        }
    }
}
