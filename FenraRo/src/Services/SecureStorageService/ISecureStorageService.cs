/*
 * Declares secure storage of credentials and identifiers: access and refresh tokens, username and
 * password, OneSignal user key, device id and app user id. All of these have async getters.
 */
using System.Threading.Tasks;

namespace FenraRo.Services.SecureStorageService
{
    public interface ISecureStorageService
    {
        Task<string> GetAccessToken();

        Task<string> GetRefreshToken();

        Task UpdateAccessToken(string token);

        Task UpdateRefreshToken(string token);

        /// <summary>
        /// Synchronous, unlike the other members.
        /// </summary>
        void DeleteCredentials();

        Task<string> GetUserName();

        Task<string> GetPassword();

        Task<string> GetOneSignalUserKey();

        Task UpdateOneSignalUserKey(string oneSignalUserKey);

        Task<string> GetDeviceIdKey();

        Task UpdateDeviceIdKey(string deviceIdKey);

        Task<string> GetAppUserId();

        Task UpdateAppUserId(string appUserId);

        /// <summary>
        /// Stores username, password and token in one call.
        /// </summary>
        Task Create(string username, string password, string token);
    }
}
