/*
 * Builds job-ad search queries and returns the server's result object, or null when the server's
 * status is not success. Every public method reads the access token from secure storage, composes
 * a URL, and hands it to GetResults, which adds paging and sends the GET with the API key.
 * CustomSearch also reshapes the answer afterwards. It can keep only new ads, and it marks the
 * filter options that match the request as selected, so the returned filters mirror what was
 * asked.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Resources;
using FenraRo.Services.HttpClient;
using FenraRo.Services.SecureStorageService;

namespace FenraRo.Services.Search
{
    public class SearchService : ISearchService
    {
        private const string ApiUserKey = "YOUR_API_USER_KEY";
        /// <summary>
        /// Rows per page; this value is sent only when a page above zero is requested.
        /// </summary>
        private const int PageSize = 10;

        private readonly IRequestProvider requestProvider;
        private ISecureStorageService secureStorageService;

        public SearchService(IRequestProvider requestProvider, ISecureStorageService secureStorageService)
        {
            this.requestProvider = requestProvider;
            this.secureStorageService = secureStorageService;
        }

        /// <summary>
        /// Uses the same endpoint as GetCompaniesForArea; only the query parameter differs (nivel
        /// instead of area).
        /// </summary>
        public async Task<Models.Search<Company>> GetCompaniesForLevel(string level, int page = 0)
        {
            var token = await secureStorageService.GetAccessToken();

            var url = "https://api.jobs.example/app/aviso/getCantidadAvisosByArea?token={0}&nivel={1}";
            url = string.Format(url, token, level);

            return await GetResults<Models.Search<Company>>(url, page);
        }

        public async Task<Models.Search<Company>> GetCompaniesForArea(string area, int page = 0)
        {
            var token = await secureStorageService.GetAccessToken();

            var url = "https://api.jobs.example/app/aviso/getCantidadAvisosByArea?token={0}&area={1}";
            url = string.Format(url, token, area);

            return await GetResults<Models.Search<Company>>(url, page);
        }

        public async Task<Models.Search> CustomSearch(SearchFilter filter, int page = 0)
        {
            var token = await secureStorageService.GetAccessToken();

            var url = "https://api.jobs.example/app/buscadorAvisos?token={0}";
            url = string.Format(url, token);

            // Each parameter is appended only when its filter field is non-null. Only the free
            // text is URI-escaped; the other values are appended as they are.
            if (filter.TextFilter != null)
            {
                url += $"&query={Uri.EscapeDataString(filter.TextFilter)}";
            }

            if (filter.Company != null)
            {
                url += $"&id_empresa={filter.Company.Id}";
            }

            if (filter.Dates != null)
            {
                url += $"&fecha={filter.Dates}";
            }

            if (filter.Area != null)
            {
                url += $"&areas={filter.Area}";
            }

            if (filter.Level != null)
            {
                url += $"&nivel={filter.Level}";
            }

            if (filter.Salary != null)
            {
                url += $"&salario={filter.Salary}";
            }

            if (filter.Order != null)
            {
                url += $"&orden={filter.Order}";
            }
            
            // The postulant id is appended once, even when both the seen and applied flags are
            // set.
            if (filter.Seen || filter.Applied)
            {
                var postulantId = Settings.PostulantId;
                url += $"&idPostulante={postulantId}";
            }

            if (filter.Seen)
            {
                url += $"&vistos=si";
            }

            if (filter.Applied)
            {
                url += $"&postulado=si";
            }

           
            Models.Search searchResponse = await GetResults<Models.Search>(url, page);
            if (searchResponse == null)
                return null;

            // The New filter runs on the client after the page arrives, so AdAmount becomes the
            // count for this page only. For example, a page of 10 results with 3 new ads reports
            // "3".
            if (filter.New)
            {
                searchResponse.SearchResults = searchResponse.SearchResults.Where(x => x.IsNew ).ToList();
                searchResponse.AdAmount = searchResponse.SearchResults.Count().ToString();
            }


            // The blocks below flag filter options by slug so the returned filters show what was
            // chosen; a slug with no match leaves every option unselected. Areas and Levels are
            // searched through their Values, Salaries directly.
            if (!string.IsNullOrWhiteSpace(filter.Area))
            {
                var area = searchResponse.ResultFilters.Areas.Values.FirstOrDefault(x => 
                    x.Slug == filter.Area);

                if(area != null)
                    area.IsSelected = true;
            }

            if (!string.IsNullOrWhiteSpace(filter.Level))
            {
                var level = searchResponse.ResultFilters.Levels.Values.FirstOrDefault(x =>
                    x.Slug == filter.Level);

                if (level != null)
                    level.IsSelected = true;
            }

            if (!string.IsNullOrWhiteSpace(filter.Salary))
            {
                var salary = searchResponse.ResultFilters.Salaries.FirstOrDefault(x =>
                    x.Slug == filter.Salary);

                if (salary != null)
                    salary.IsSelected = true;
            }

            return searchResponse;
        }

        /// <summary>
        /// Paging is appended only for a page above zero, so page 0 gets the server's default page;
        /// page 2 adds "&amp;page=2&amp;rows=10". The payload is returned when the status reads
        /// success in any letter case, otherwise the type's default, which is null for reference
        /// types such as Models.Search.
        /// </summary>
        private async Task<TResult> GetResults<TResult>(string url, int page = 0)
        {
            if (page > 0)
            {
                string paginationQuery = $"&page=" + page.ToString() + "&rows=" + PageSize.ToString();
                url += paginationQuery;
            }

            var response = await requestProvider.GetAsync<ApiResponse<TResult>>(url, ApiUserKey, null, "user_key");

            if (response.ResponseMeta.Status.ToLowerInvariant().Equals("success"))
            {
                return response.ObjectResponse;
            }

            return default(TResult);
        }
    }
}
