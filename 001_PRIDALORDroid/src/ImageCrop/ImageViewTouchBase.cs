/*
 * An internal empty class whose only constructor does nothing.
 */
namespace PRIDALOR.Droid.ImageCrop
{
    internal class ImageViewTouchBase
    {
        public ImageViewTouchBase() { }
    }
}
