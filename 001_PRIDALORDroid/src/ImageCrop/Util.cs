/*
 * An internal empty class whose only member is a constructor with no body.
 */
namespace PRIDALOR.Droid.ImageCrop
{
    internal class Util
    {
        public Util() { }
    }
}
