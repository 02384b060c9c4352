/*
 * General filter for search results: all, new, seen, or applied, numbered zero to three.
 */
namespace FenraRo.Models
{
    public enum SearchResultGeneralFilterEnum
    {
        All = 0,
        New = 1,
        Seen = 2,
        Applied = 3
    }
}
