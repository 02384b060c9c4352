/*
 * A search parameter that holds an attribute and builds a search URL from a token.
 */
namespace FenraRo.Models
{
    public interface ISearchParam
	{
		string SearchAttribute { get; set; }

		string GetUrlToSearch(string token);
	}
}
