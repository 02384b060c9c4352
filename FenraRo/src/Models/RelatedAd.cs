/*
 * Models a job ad read from JSON and derives display text from its raw fields. Description is
 * rebuilt from Functions and Responsibilities on every read, Salary is built once from MinSalary
 * and MaxSalary and cached in a private field, and the two Can* flags parse their "0"/"1" strings.
 * Equality and hashing both rest on UrlId alone, so ads with the same UrlId collapse into one in
 * sets and dictionaries.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace FenraRo.Models
{
    public class RelatedAd
    {
        /// <summary>
        /// Cache behind Salary; blank means not yet computed.
        /// </summary>
        private string salary;

        [JsonProperty("idAnuncioWeb")]
        public string AwId { get; set; }

        [JsonProperty("puesto")]
        public string Title { get; set; }

        [JsonProperty("funciones")]
        public string Functions { get; set; }

        [JsonProperty("responsabilidades")]
        public string Responsibilities { get; set; }

        /// <summary>
        /// Always computed from Functions and Responsibilities; a set value is not kept.
        /// </summary>
        public string Description { get => GetDescription(); set { } }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        [JsonProperty("urlId")]
        public string UrlId { get; set; }

        [JsonProperty("codigoAdecsys")]
        public string AdecsysCode { get; set; }

        [JsonProperty("idEmpresa")]
        public string CompanyId { get; set; }

        [JsonProperty("idArea")]
        public string AreaId { get; set; }

        [JsonProperty("idPuesto")]
        public string PositionId { get; set; }

        [JsonProperty("fhPub")]
        public DateTime PublicationDate { get; set; }

        [JsonProperty("salarioMin")]
        public string MinSalary { get; set; }

        [JsonProperty("salarioMax")]
        public string MaxSalary { get; set; }

        public string Salary
        {
            get
            {
                // Computes only while the cache is null or whitespace, so an assigned nonblank
                // value wins over the derived one, and assigning a blank value makes the next read
                // recompute.
                if (string.IsNullOrWhiteSpace(salary))
                {
                    salary = GetSalary();
                }
                return salary;
            }
            set
            {
                salary = value;
            }
        }

        [JsonProperty("fhVencimientoProceso")]
        public DateTime DueDate { get; set; }

        [JsonProperty("mostrarSalario")]
        public string ShowSalary { get; set; }

        /// <summary>
        /// Throws when ShowSalary is null or not an integer; any nonzero number such as "2" counts
        /// as true. Setting it stores "1" or "0" in ShowSalary.
        /// </summary>
        public bool CanShowSalary { get => int.Parse(ShowSalary) != 0; set => ShowSalary = value ? "1" : "0"; }

        [JsonProperty("mostrarEmpresa")]
        public string ShowCompany { get; set; }

        /// <summary>
        /// Same parse rule as CanShowSalary: a null or non-integer ShowCompany throws, and any
        /// nonzero number is true.
        /// </summary>
        public bool CanShowCompany { get => int.Parse(ShowCompany) != 0; set => ShowCompany = value ? "1" : "0"; }

        [JsonProperty("empresaRs")]
        public string RecruiterCompany { get; set; }

        [JsonProperty("logo")]
        public string CompanyLogo { get; set; }

        [JsonProperty("ubicacion")]
        public string Location { get; set; }

        public string TimeSincePublication { get; set; }


        /// <summary>
        /// Builds salary text from the two string bounds, treating 0 and 1 as no value. For
        /// example, min 0 and max 1 give "Sin especificar", min 1500 and max 0 give "$ 1500", min 0
        /// and max 3000 give "$ 3000", and min 1000 and max 2000 give "$ 1000 - $ 2000".
        /// </summary>
        private string GetSalary()
        {
            try
            {
                int intMinSalary = int.Parse(MinSalary);
                int intMaxSalary = int.Parse(MaxSalary);

                if (intMaxSalary == 0 || intMaxSalary == 1)
                {
                    if (intMinSalary == 0 || intMinSalary == 1)
                    {
                        return "Sin especificar";
                    }
                    return $"$ {intMinSalary}";
                }

                // Max is above 1 here, and only a min of 0 drops the lower bound; min 1 with max
                // 3000 gives "$ 1 - $ 3000".
                if (intMinSalary == 0)
                {
                    return $"$ {intMaxSalary}";
                }

                // Uses the raw strings rather than the parsed numbers, so text such as "01500"
                // prints unchanged.
                return $"$ {MinSalary} - $ {MaxSalary}";
            }
            catch (Exception)
            {
                // Reached when either bound is null or not an int, because int.Parse throws.
                return "Sin especificar";
            }
        }

        /// <summary>
        /// Joins the trimmed Functions and Responsibilities, skipping any part that is blank or
        /// just ".". For example, " .Manage X " and "Report Y" give "Manage X\nReport Y". Functions
        /// alone gives "Manage X\n" with a trailing newline, and Responsibilities alone gives
        /// "Report Y" with none.
        /// </summary>
        private string GetDescription()
        {
            try
            {
                string structuredDescription = "";

                if (!string.IsNullOrWhiteSpace(Functions) && !Functions.Trim().Equals("."))
                {
                    // A part that starts with "." loses the dot; the "\n" separator follows either way.
                    structuredDescription = (Functions.Trim()[0].Equals('.') ? Functions.Trim().Remove(0, 1) : Functions.Trim()) + "\n";
                }

                if (!string.IsNullOrWhiteSpace(Responsibilities) && !Responsibilities.Trim().Equals("."))
                {
                    structuredDescription += Responsibilities.Trim()[0].Equals('.') ? Responsibilities.Trim().Remove(0, 1) : Responsibilities.Trim();
                }

                // When both parts are skipped, for example both null or both ".", the placeholder
                // is used.
                if (structuredDescription.Equals(""))
                {
                    structuredDescription = "SIN DESCRIPCIÓN";
                }

                return structuredDescription;
            }
            catch (Exception)
            {
                return "SIN DESCRIPCIÓN";
            }
        }

        /// <summary>
        /// Two ads count as equal when their UrlId matches; GetHashCode follows the same UrlId.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            RelatedAd relatedAd = obj as RelatedAd;

            if (relatedAd == null)
                return false;

            return this.UrlId == relatedAd.UrlId;
        }

        /// <summary>
        /// Matches Equals: a null UrlId hashes to 0, and two ads with a null UrlId are also equal.
        /// </summary>
        public override int GetHashCode() => UrlId?.GetHashCode() ?? 0;
    }

}
