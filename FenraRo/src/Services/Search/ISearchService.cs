/*
 * Declares company search by level, by area or by a custom filter; each is paged, and page
 * defaults to 0.
 */
using FenraRo.Models;
using System.Threading.Tasks;

namespace FenraRo.Services.Search
{
    public interface ISearchService
    {
        Task<Models.Search<Company>> GetCompaniesForLevel(string level, int page = 0);
        Task<Models.Search<Company>> GetCompaniesForArea(string area, int page = 0);
        /// <summary>
        /// Returns the non-generic Search model, not Search&lt;Company&gt;.
        /// </summary>
        Task<Models.Search> CustomSearch(SearchFilter filter, int page = 0);

    }
}
