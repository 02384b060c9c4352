/*
 * Asynchronously fetches a collection of NewsDetails from a URL the caller supplies.
 */
using FenraRo.Models.News;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FenraRo.Services.News
{
    public interface INewsListService
    {
        Task<ICollection<NewsDetails>> GetNewsList(string url);
    }
}
