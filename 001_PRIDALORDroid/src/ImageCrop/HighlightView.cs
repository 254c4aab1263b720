/*
 * An empty class whose constructor does nothing and which holds no state.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace PRIDALOR.Droid.ImageCrop
{
    public class HighlightView
    {
        public HighlightView() { }
    }
}
