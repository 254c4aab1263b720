/*
 * Pulls Markdown-style [title](target) spans out of a label's text. GetText finds each span in the
 * bindable RawText, swaps it for its bare title and returns the cleaned text with one link entry
 * per replaced span.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace PRIDALOR.CustomControls
{
    public class HyperlinkLabel : Label
    {
        public static readonly BindableProperty RawTextProperty =
            BindableProperty.Create(nameof(RawText), typeof(string), typeof(HyperlinkLabel), null, BindingMode.OneWay);

        public string RawText
        {
            get { return (string)GetValue(RawTextProperty); }
            set { SetValue(RawTextProperty, value); }
        }

        public string GetText(out List<HyperlinkLabelLink> links)
        {
            // The list is created before the null check, so callers get an empty list rather than
            // null when RawText is null.
            links = new List<HyperlinkLabelLink>();

            if (RawText == null)
            {
                return null;
            }

            // A title is anything except ']'; a target excludes whitespace, '^' and ')'.
            string linkPattern = @"\[([^]]*)\]\(([^\s^\)]*)\)";
            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(RawText, linkPattern, RegexOptions.IgnoreCase);

            string cleanedText = RawText;

            for (int i = 0; i < matches.Count; i++)
            {
                string rawString = matches[i].Groups[0].Value;
                string title = matches[i].Groups[1].Value;
                string url = matches[i].Groups[2].Value;

                // The search runs on the partly cleaned text, so the stored index is the title's
                // offset in the result: "Go [here](x) now" gives "Go here now" with index 3.
                int index = cleanedText.IndexOf(rawString);

                if (index > -1)
                {
                    cleanedText = cleanedText.Substring(0, index) + title + cleanedText.Substring(index + rawString.Length);

                    links.Add(new HyperlinkLabelLink(title, url, index));
                }
            }

            return cleanedText;
        }
    }
}
