/*
 * CropImage is an empty class with only a parameterless constructor, so creating one does nothing.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace PRIDALOR.Droid.ImageCrop
{
    public class CropImage
    {
        public CropImage() { }
    }
}
