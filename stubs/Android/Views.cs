// Stands in for Mono.Android's views and widgets (Android.Views, Android.Widget, Android.Text,
// Android.Webkit): views hold their state and raise their events, but draw nothing; a toast is
// printed.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Views
{
    public enum SoftInput { AdjustResize = 0x10 }
    [Flags] public enum WindowManagerFlags { LayoutNoLimits = 0x200, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }
    public enum DescendantFocusability { BeforeDescendants = 0x20000, AfterDescendants = 0x40000, BlockDescendants = 0x60000 }
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float rawY) { Action = action; RawY = rawY; }
        public MotionEventActions Action { get; }
        public float RawY { get; }
    }

    public interface IViewParent { void RequestDisallowInterceptTouchEvent(bool disallowIntercept); }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener { void OnClick(View v); }
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public IViewParent Parent { get; internal set; }
        public Java.Lang.Object Tag { get; set; }
        public string ContentDescription { get; set; }
        /// <summary>
        /// Always null in this stub, unlike Android, which gives the window's token while the view
        /// is attached to one.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public event EventHandler Click;
        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;
        public void SetBackgroundColor(Android.Graphics.Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);
        /// <summary>
        /// The listener is ignored in this stub, unlike Android, where it is called on each click.
        /// </summary>
        public void SetOnClickListener(IOnClickListener listener) { }
        // No view holds focus here (nothing is on a screen).
        public void ClearFocus() { }
    }

    public class ViewGroup : View, IViewParent
    {
        public ViewGroup(Context context) : base(context) { }
        public DescendantFocusability DescendantFocusability { get; set; }
        public void AddView(View child) => child.Parent = this;
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) { }
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new ViewGroup(Android.App.Application.Context);
        public void AddFlags(WindowManagerFlags flags) { }
        public void ClearFlags(WindowManagerFlags flags) { }
        public void SetStatusBarColor(Android.Graphics.Color color) { }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
        // 8 dp at the screen's density.
        public int ScaledTouchSlop => (int)(8 * Android.Content.Res.Resources.System.DisplayMetrics.Density);
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }
    public class InputMethodManager : Java.Lang.Object
    {
        // No soft keyboard is ever shown here, so there is none to hide.
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}

namespace Android.Graphics.Drawables
{
    public class ColorDrawable : Drawable { public ColorDrawable(Android.Graphics.Color color) { Color = color; } public Android.Graphics.Color Color { get; } }
}

namespace Android.Text
{
    [Flags] public enum InputTypes { Null = 0, ClassText = 1 }
    public enum JustificationMode { None = 0, InterWord = 1 }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { public static IMovementMethod Instance { get; } = new LinkMovementMethod(); }
}

namespace Android.Text.Util
{
    public static class Linkify
    {
        public interface IMatchFilter { bool AcceptMatch(Java.Lang.ICharSequence s, int start, int end); }
        public interface ITransformFilter { string TransformUrl(Java.Util.Regex.Matcher match, string url); }

        // Each accepted match of the pattern in the view's text becomes a link to the transformed URL.
        public static void AddLinks(Android.Widget.TextView text, Java.Util.Regex.Pattern pattern, string scheme, IMatchFilter matchFilter, ITransformFilter transformFilter)
        {
            foreach (System.Text.RegularExpressions.Match m in pattern.Regex.Matches(text.Text ?? ""))
                if (matchFilter == null || matchFilter.AcceptMatch(null, m.Index, m.Index + m.Length))
                    text.Links.Add(new Android.Widget.TextView.Link(m.Index, m.Length, scheme + (transformFilter?.TransformUrl(new Java.Util.Regex.Matcher(), m.Value) ?? m.Value)));
        }
    }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public sealed class Link
        {
            public Link(int start, int length, string url) { Start = start; Length = length; Url = url; }
            public int Start { get; }
            public int Length { get; }
            public string Url { get; }
        }
        string text;
        public TextView(Context context) : base(context) { }
        public string Text { get => text; set { text = value; Links.Clear(); TextChanged?.Invoke(this, EventArgs.Empty); } }
        public string Hint { get; set; }
        public List<Link> Links { get; } = new List<Link>();
        public Android.Text.JustificationMode JustificationMode { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Android.Text.InputTypes InputType { get; set; }
        public event EventHandler TextChanged;
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class CheckedTextView : TextView { public CheckedTextView(Context context) : base(context) { } }

    public class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        public bool Checked { get => isChecked; set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, EventArgs.Empty); } }
        public event EventHandler CheckedChange;
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }
    public class Switch : CompoundButton { public Switch(Context context) : base(context) { } }

    public class SeekBar : Android.Views.View
    {
        int progress;
        public SeekBar(Context context) : base(context) { }
        /// <summary>
        /// Not clamped and raised on every set in this stub, unlike Android, which keeps progress
        /// within 0 to the maximum and reports only a change.
        /// </summary>
        public int Progress { get => progress; set { progress = value; ProgressChanged?.Invoke(this, EventArgs.Empty); } }
        public event EventHandler ProgressChanged;
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public class LinearLayout : Android.Views.ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }
    }

    public class NumberPicker : LinearLayout
    {
        int value;
        public NumberPicker(Context context) : base(context) { }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public bool WrapSelectorWheel { get; set; }
        // The value is kept within MinValue..MaxValue.
        public int Value { get => value; set => this.value = Math.Max(MinValue, Math.Min(MaxValue, value)); }
        /// <summary>
        /// Ignored in this stub, unlike Android, which shows these strings in place of the numbers.
        /// </summary>
        public void SetDisplayedValues(string[] displayedValues) { }
    }

    public enum ToastLength { Short = 0, Long = 1 }
    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Console.WriteLine("[toast] " + text);
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object { public bool JavaScriptEnabled { get; set; } }
    public class WebChromeClient : Java.Lang.Object { }
    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public void SetWebChromeClient(WebChromeClient client) { }
        /// <summary>
        /// Only printed in this stub, unlike Android, which loads and shows the page.
        /// </summary>
        public void LoadUrl(string url) => Console.WriteLine("[web] " + url);
    }
}
