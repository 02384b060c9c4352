using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenraRo.DependencyServices;
using FenraRo.Helpers;
using FenraRo.Models;
using FenraRo.Models.Notification;
using SQLite;
using Xamarin.Forms;

namespace FenraRo.DAL
{
    /// <summary>
    /// The device's SQLite data: one database per user (named from Settings.UserName) and one for
    /// guests. ChangeDatabase switches to the database of the current user.
    /// </summary>
    public class DataBase
    {
        private const string GuestDatabaseName = "FenraRo_guest.db3";
        private const string UserDatabaseName = "FenraRo_{0}.db3";

        private static readonly Lazy<DataBase> instance = new Lazy<DataBase>(() => new DataBase());

        public static DataBase Instance => instance.Value;

        private SQLiteAsyncConnection connection;
        private Task tablesCreated;

        private DataBase()
        {
            ChangeDatabase();
        }

        /// <summary>
        /// Opens the database of Settings.UserName (the guest database when it is empty) and
        /// creates its tables; later calls wait for them.
        /// </summary>
        public void ChangeDatabase()
        {
            var userName = Settings.UserName;
            var name = string.IsNullOrWhiteSpace(userName)
                ? GuestDatabaseName
                : string.Format(UserDatabaseName, new string(userName.Trim().Select(c => char.IsLetterOrDigit(c) ? c : '_').ToArray()));
            // The app data folder (MyDocuments) must exist before the helper names a file in it.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify));
            var path = DependencyService.Get<ISQLiteHelper>().GetDatabasePath(name);

            var newConnection = new SQLiteAsyncConnection(path);
            tablesCreated = newConnection.CreateTablesAsync(CreateFlags.None,
                typeof(DBAd), typeof(DBSearch), typeof(DBSearchResult), typeof(Postulant), typeof(Notification));
            connection = newConnection;
        }

        private async Task<SQLiteAsyncConnection> GetConnectionAsync()
        {
            var current = connection;
            await tablesCreated;
            return current;
        }

        #region Ads
        public async Task SaveAppliedAdAsync(string urlId)
        {
            var db = await GetConnectionAsync();
            var ad = await db.FindAsync<DBAd>(urlId) ?? new DBAd { UrlId = urlId };
            ad.Applied = true;
            await db.InsertOrReplaceAsync(ad);
        }

        public async Task SaveSeenAdAsync(string urlId)
        {
            var db = await GetConnectionAsync();
            var ad = await db.FindAsync<DBAd>(urlId) ?? new DBAd { UrlId = urlId };
            ad.Seen = true;
            await db.InsertOrReplaceAsync(ad);
        }

        /// <summary>
        /// Null when the ad was never seen nor applied to on this device.
        /// </summary>
        public async Task<DBAd> GetDbAdAsync(string urlId)
        {
            var db = await GetConnectionAsync();
            return await db.FindAsync<DBAd>(urlId);
        }

        public async Task<List<DBAd>> GetSeenAdsAsync()
        {
            var db = await GetConnectionAsync();
            return await db.Table<DBAd>().Where(x => x.Seen).ToListAsync();
        }

        /// <summary>
        /// Marks every application's ad as applied.
        /// </summary>
        public async Task AddApplications(List<JobApplication> applications)
        {
            if (applications == null)
                return;

            foreach (var application in applications.Where(a => !string.IsNullOrEmpty(a.UrlId)))
            {
                await SaveAppliedAdAsync(application.UrlId);
            }
        }
        #endregion

        #region Favourites
        public async Task<List<DBSearchResult>> GetDBSearchResultsAsync()
        {
            var db = await GetConnectionAsync();
            return await db.Table<DBSearchResult>().OrderByDescending(x => x.PublicationDate).ToListAsync();
        }

        public async Task SaveFavouriteAsync(DBSearchResult favourite)
        {
            var db = await GetConnectionAsync();
            await db.InsertOrReplaceAsync(favourite);
        }

        public async Task DeleteFavouriteAsync(DBSearchResult favourite)
        {
            var db = await GetConnectionAsync();
            await db.ExecuteAsync("DELETE FROM DBSearchResult WHERE UrlId = ?", favourite.UrlId);
        }
        #endregion

        #region Searches
        /// <summary>
        /// Inserts a new search, or updates one read from here (Id set).
        /// </summary>
        public async Task SaveSearchItemAsync(DBSearch search)
        {
            var db = await GetConnectionAsync();
            if (search.Id != 0)
                await db.UpdateAsync(search);
            else
                await db.InsertAsync(search);
        }

        /// <summary>
        /// The saved searches, newest first.
        /// </summary>
        public async Task<List<DBSearch>> GetSearchFavorites()
        {
            var db = await GetConnectionAsync();
            return await db.Table<DBSearch>().Where(x => x.IsFavorite).OrderByDescending(x => x.Date).ToListAsync();
        }

        /// <summary>
        /// The recent (not saved) searches, newest first, one per word.
        /// </summary>
        public async Task<List<DBSearch>> GetSearchItemsDistinct()
        {
            var db = await GetConnectionAsync();
            var searches = await db.Table<DBSearch>().Where(x => !x.IsFavorite).OrderByDescending(x => x.Date).ToListAsync();
            return searches.GroupBy(x => x.SearchWord).Select(g => g.First()).ToList();
        }
        #endregion

        #region Postulant
        /// <summary>
        /// Keeps only this postulant in the user's database.
        /// </summary>
        public async Task SavePostulantAsync(Postulant postulant)
        {
            var db = await GetConnectionAsync();
            await db.DeleteAllAsync<Postulant>();
            postulant.dbID = 0;
            await db.InsertAsync(postulant);
        }

        public async Task<Postulant> GetDBPostulant()
        {
            var db = await GetConnectionAsync();
            return await db.Table<Postulant>().FirstOrDefaultAsync();
        }
        #endregion

        #region Notifications
        public async Task SaveNotificationAsync(Notification notification)
        {
            var db = await GetConnectionAsync();
            if (notification.Date == default(DateTime))
                notification.Date = DateTime.Now;
            await db.InsertAsync(notification);
        }

        /// <summary>
        /// Newest first.
        /// </summary>
        public async Task<List<Notification>> GetNotificationsAsync()
        {
            var db = await GetConnectionAsync();
            return await db.Table<Notification>().OrderByDescending(x => x.Date).ToListAsync();
        }
        #endregion
    }
}
