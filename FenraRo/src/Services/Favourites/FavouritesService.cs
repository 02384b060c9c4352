using System.Threading.Tasks;
using FenraRo.DAL;
using FenraRo.Models;
using Xamarin.Forms;

namespace FenraRo.Services.Favourites
{
    /// <summary>
    /// Stores or removes a favourite in the local database, then tells the favourites list.
    /// </summary>
    public class FavouritesService : IFavouritesService
    {
        private const string FavouritesChangedMessage = "FAVOURITES_CHANGED";

        public async Task SaveFavourite(DBSearchResult favourite)
        {
            await DataBase.Instance.SaveFavouriteAsync(favourite);
            MessagingCenter.Send(this, FavouritesChangedMessage);
        }

        public async Task DeleteFavourite(DBSearchResult favourite)
        {
            await DataBase.Instance.DeleteFavouriteAsync(favourite);
            MessagingCenter.Send(this, FavouritesChangedMessage);
        }
    }
}
