/*
 * Android renderer for CustomListView that watches the touches the list intercepts. Once a
 * vertical drag moves more than a few pixels from where it started, it asks its parent not to
 * steal the gesture, and lifting the finger gives control back. The event is always passed on to
 * the base list renderer as well.
 */
using Xamarin.Forms;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using System;

[assembly: ExportRenderer(typeof(PRIDALOR.CustomControls.CustomListView), typeof(PRIDALOR.Droid.CustomRenderers.CustomListViewRenderer))]
namespace PRIDALOR.Droid.CustomRenderers
{
    public class CustomListViewRenderer : ListViewRenderer
    {
        private int mSlop;
        /// <summary>
        /// Raw screen Y of the last Down event; Move events measure against it.
        /// </summary>
        private float mDownY;

        public CustomListViewRenderer(Context context) : base(context)
        {
            var configuration = Android.Views.ViewConfiguration.Get(context);
            mSlop = configuration.ScaledTouchSlop;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
        }

        public override bool OnInterceptTouchEvent(Android.Views.MotionEvent ev)
        {
            switch (ev.Action)
            {
                case Android.Views.MotionEventActions.Down:
                    mDownY = ev.RawY;
                    break;

                case Android.Views.MotionEventActions.Up:
                    // Releasing the block on Up lets the parent intercept the next gesture again.
                    Parent.RequestDisallowInterceptTouchEvent(false);
                    break;

                case Android.Views.MotionEventActions.Move:
                    var diff = ev.RawY - mDownY;
                    // Example: Down at 300 and Move at 308 give a diff of 8, which is above 5, so
                    // the parent is blocked from intercepting; a move to 303 leaves the parent
                    // free.
                    if (Math.Abs(diff) > 5)
                        Parent.RequestDisallowInterceptTouchEvent(true);
                    break;

                case Android.Views.MotionEventActions.Cancel:
                    break;
            }
            // The base renderer's result decides whether the list takes the event; the cases above
            // only change the parent's permission.
            return base.OnInterceptTouchEvent(ev);
        }
    }
}
