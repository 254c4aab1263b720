/*
 * Two empty classes with no members and no behaviour.
 */
using System;
using Android.App;
using Android.OS;
using Object = Java.Lang.Object;
namespace PRIDALOR.Droid.ImageCrop
{
    public class BackgroundJob
    {
    }

    public class BackgroundJobDialog
    {
    }
}
