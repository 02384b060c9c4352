namespace FenraRo.Models.DTO
{
    /// <summary>
    /// The dates and areas of a search-filter push, handed to the search results.
    /// </summary>
    public class PushNotificationFilterDTO
    {
        public string Dates { get; set; }

        public string Areas { get; set; }
    }
}
