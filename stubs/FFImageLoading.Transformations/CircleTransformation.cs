// Stands in for Xamarin.FFImageLoading.Transformations (CircleTransformation): the crop-to-circle
// transformation the pages attach to a CachedImage.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}
