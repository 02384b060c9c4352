using SQLite;

namespace FenraRo.Models
{
    /// <summary>
    /// What this device knows about an ad for the current user: seen and applied marks.
    /// </summary>
    public class DBAd
    {
        [PrimaryKey]
        public string UrlId { get; set; }

        public bool Seen { get; set; }

        public bool Applied { get; set; }
    }
}
