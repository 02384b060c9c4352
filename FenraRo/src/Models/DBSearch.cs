using System;
using SQLite;

namespace FenraRo.Models
{
    /// <summary>
    /// A search word kept on the device: a recent search, or a saved one when IsFavorite is set.
    /// </summary>
    public class DBSearch
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string SearchWord { get; set; }

        public DateTimeOffset Date { get; set; }

        public bool IsFavorite { get; set; }

        [Ignore]
        public string DateToString => Date.LocalDateTime.ToString("dd/MM/yyyy");
    }
}
