namespace FenraRo.Models
{
    /// <summary>
    /// What a custom search asks for; SearchService adds each set value to the query. New is
    /// applied on the client, Seen and Applied per postulant.
    /// </summary>
    public class SearchFilter
    {
        public string TextFilter { get; set; }

        public Company Company { get; set; }

        public string Dates { get; set; }

        public string Area { get; set; }

        public string Level { get; set; }

        public string Salary { get; set; }

        public string Order { get; set; }

        public bool New { get; set; }

        public bool Seen { get; set; }

        public bool Applied { get; set; }
    }
}
