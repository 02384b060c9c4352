/*
 * Asynchronously fetches an ad's detail for a postulant id, lists related ads by area and
 * position, and shares an ad by title and id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FenraRo.Models;

namespace FenraRo.Services.Ad
{
    public interface IAdService
    {
        Task<Models.Ad> GetAdDetail(string urlId, string postulantId);
        Task<IList<RelatedAd>> GetRelatedAds(string awId, string areaId,string positionId);

        Task ShareAdvertisement(string title, string id);
    }
}
