/*
 * Declares an internal type whose only member is a parameterless constructor.
 */
namespace FenraRo.Models.SearchParams
{
    class CustomFiltersToCompaniesSearchParam
    {
        public CustomFiltersToCompaniesSearchParam()
        {
        }
    }
}
