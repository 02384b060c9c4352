// Stand-in for FFImageLoading.Transformations' CircleTransformation: marks a CachedImage to be shown cropped to a circle.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
    }
}
