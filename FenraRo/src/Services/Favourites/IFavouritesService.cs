/*
 * Asynchronously saves and deletes favourites, each passed as a DBSearchResult.
 */
using FenraRo.Models;
using System.Threading.Tasks;

namespace FenraRo.Services.Favourites
{
    public interface IFavouritesService
    {
        Task SaveFavourite(DBSearchResult favourite);

        Task DeleteFavourite(DBSearchResult favourite);
    }
}
