/*
 * CropImageView has only a parameterless constructor. It is a plain class, not an Android view,
 * and holds no state.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Object = Java.Lang.Object;

namespace PRIDALOR.Droid.ImageCrop
{
    public class CropImageView
    {
        public CropImageView() { }
    }
}
