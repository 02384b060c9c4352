// Stand-in for FFImageLoading's ITransformation: the kind of item a CachedImage's Transformations list holds.
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
