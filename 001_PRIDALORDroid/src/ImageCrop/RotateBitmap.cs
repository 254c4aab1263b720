/*
 * An internal empty class with only a constructor that does nothing.
 */
namespace PRIDALOR.Droid.ImageCrop
{
    internal class RotateBitmap
    {
        public RotateBitmap() { }
    }
}
