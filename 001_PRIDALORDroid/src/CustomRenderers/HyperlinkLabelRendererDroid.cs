/*
 * Android renderer for HyperlinkLabel that turns parts of its text into tappable links. On each
 * element change it moves its property-change subscription to the new element and renders the
 * text; after that it renders again only when RawText changes. Rendering asks the element for
 * plain text plus link metadata. For each link it runs Linkify with a literal pattern, a match
 * filter that accepts only the occurrence at the recorded start offset, and a transform filter
 * that substitutes the stored URL.
 */
using PRIDALOR.CustomControls;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using PRIDALOR.Droid.CustomRenderers;
using Xamarin.Forms.Platform.Android;
using System;
using System.ComponentModel;
using Xamarin.Forms;


[assembly: ExportRenderer(typeof(HyperlinkLabel), typeof(HyperlinkLabelRenderer))]
namespace PRIDALOR.Droid.CustomRenderers
{
    public class HyperlinkLabelRenderer : LabelRenderer
    {
        public HyperlinkLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != e.OldElement)
            {
                // Unsubscribing from the old element keeps a reused renderer from reacting to a
                // label it no longer shows.
                if (e.OldElement != null)
                    e.OldElement.PropertyChanged -= Element_PropertyChanged;

                if (e.NewElement != null)
                    e.NewElement.PropertyChanged += Element_PropertyChanged;
            }

            SetText();
        }

        void Element_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only RawText changes trigger a new render; other label properties are left to the
            // base renderer.
            if (e.PropertyName == HyperlinkLabel.RawTextProperty.PropertyName)
                SetText();
        }

        void SetText()
        {
            var el = Element as HyperlinkLabel;

            if (el is null) return;

            string newText;

            if (el != null && Element != null)
            {
                newText = el.GetText(out var linkMeta);

                Control.Text = newText;

                if (newText != null)
                {
                    foreach (var link in linkMeta)
                    {
                        // The link text is quoted before compiling, so any special characters in it
                        // are matched literally.
                        var pattern = Java.Util.Regex.Pattern.Compile(Java.Util.Regex.Pattern.Quote(link.Text));

                        // The empty scheme means the URL comes entirely from the transform filter.
                        // Example: in "see here and here" with a link for "here" at start 13, both
                        // words match, but only the one at offset 13 becomes a link.
                        Android.Text.Util.Linkify.AddLinks(Control, pattern, "", new CustomMatchFilter(link.Start), new CustomTransformFilter(link.Link));

                        // LinkMovementMethod makes the link spans respond to taps.
                        Control.MovementMethod = LinkMovementMethod.Instance;
                    }
                }
            }
        }
    }

    public class CustomTransformFilter : Java.Lang.Object, Android.Text.Util.Linkify.ITransformFilter
    {
        readonly string url;

        public CustomTransformFilter(string url)
        {
            this.url = url;
        }

        /// <summary>
        /// The matched text and the default URL are ignored; every match maps to the URL given at
        /// construction.
        /// </summary>
        public string TransformUrl(Java.Util.Regex.Matcher match, string url)
        {
            return this.url;
        }
    }

    public class CustomMatchFilter : Java.Lang.Object, Android.Text.Util.Linkify.IMatchFilter
    {
        readonly int start;

        public CustomMatchFilter(int start)
        {
            this.start = start;
        }

        /// <summary>
        /// Only the match beginning exactly at the stored offset is accepted, so repeated link text
        /// is linked once.
        /// </summary>
        public bool AcceptMatch(Java.Lang.ICharSequence s, int start, int end)
        {
            return start == this.start;
        }
    }
}
