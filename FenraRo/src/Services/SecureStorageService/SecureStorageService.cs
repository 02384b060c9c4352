/*
 * Keeps the user's credentials, tokens and device identifiers in Xamarin.Essentials SecureStorage,
 * one string per fixed key. Getters return whatever SecureStorage.GetAsync yields for their key.
 * Each Update method removes the old entry before writing the new one. Create stores the user
 * name, password and access token in one call. DeleteCredentials clears every secure-storage entry
 * the app has, not only the credentials.
 */
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace FenraRo.Services.SecureStorageService
{
    public class SecureStorageService : ISecureStorageService
    {
        private const string UserNameKey = "UserName";
        private const string Passwordkey = "Password";
        /// <summary>
        /// The stored key is spelled "AccesToken"; changing the spelling would orphan tokens
        /// already saved under it.
        /// </summary>
        private const string TokenKey = "AccesToken";
        private const string RefreshTokenKey = "RefreshToken";
        private const string OneSignalUserKey = "OneSignalUserKey";
		private const string DeviceIdKey = "DeviceIdKey";
		private const string AppUserIdKey = "AppUserIdKey";

        public async Task<string> GetAccessToken()
        {
            return await SecureStorage.GetAsync(TokenKey);
        }

        public async Task<string> GetRefreshToken()
        {
            return await SecureStorage.GetAsync(RefreshTokenKey);
        }

        public async Task<string> GetUserName()
        {
            return await SecureStorage.GetAsync(UserNameKey);
        }


        public async Task<string> GetPassword()
        {
            return await SecureStorage.GetAsync(Passwordkey);
        }

        public async Task<string> GetOneSignalUserKey()
        {
            return await SecureStorage.GetAsync(OneSignalUserKey);
        }

        public async Task UpdateOneSignalUserKey(string oneSignalUserKey)
        {
            // The old value is removed first, so if the following write throws, the key is left
            // empty rather than holding the previous value.
            SecureStorage.Remove(OneSignalUserKey);
            await SecureStorage.SetAsync(OneSignalUserKey, oneSignalUserKey);
        }

		public async Task<string> GetDeviceIdKey()
		{
			return await SecureStorage.GetAsync(DeviceIdKey);
		}

		public async Task UpdateDeviceIdKey(string deviceIdKey)
		{
			SecureStorage.Remove(DeviceIdKey);
			await SecureStorage.SetAsync(DeviceIdKey, deviceIdKey);
		}

		public async Task<string> GetAppUserId()
		{
			return await SecureStorage.GetAsync(AppUserIdKey);
		}

		public async Task UpdateAppUserId(string appUserId)
		{
			SecureStorage.Remove(AppUserIdKey);
			await SecureStorage.SetAsync(AppUserIdKey, appUserId);
		}

		public async Task UpdateAccessToken(string token)
		{
			SecureStorage.Remove(TokenKey);
			await SecureStorage.SetAsync(TokenKey, token);
		}

		public async Task UpdateRefreshToken(string token)
		{
			SecureStorage.Remove(RefreshTokenKey);
			await SecureStorage.SetAsync(RefreshTokenKey, token);
		}

		/// <summary>
		/// The writes run in sequence and stop at the first exception, so a failed password write
		/// leaves only the user name stored.
		/// </summary>
		public async Task Create(string username, string password, string token)
		{
            await SecureStorage.SetAsync(UserNameKey, username);
            await SecureStorage.SetAsync(Passwordkey, password);
            await UpdateAccessToken(token);
        }

        /// <summary>
        /// RemoveAll also wipes the OneSignal key, device id and app-user id, so those must be
        /// written again after a logout.
        /// </summary>
        public void DeleteCredentials()
        {
            SecureStorage.RemoveAll();
        }
    }
}
