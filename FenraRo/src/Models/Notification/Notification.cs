using System;
using SQLite;

namespace FenraRo.Models.Notification
{
    /// <summary>
    /// A push notification kept on the device. Which of AdId/CompanyName, Dates/Areas/AvailableJobs
    /// or Url is set depends on Type.
    /// </summary>
    public class Notification
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public NotificationType Type { get; set; }

        /// <summary>
        /// When it arrived; set when it is stored if nobody set it.
        /// </summary>
        public DateTime Date { get; set; }

        public string Image { get; set; }

        public string AdId { get; set; }

        public string CompanyName { get; set; }

        public string Dates { get; set; }

        public string Areas { get; set; }

        public string AvailableJobs { get; set; }

        public string Url { get; set; }
    }
}
