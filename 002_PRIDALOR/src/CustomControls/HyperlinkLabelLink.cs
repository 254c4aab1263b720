namespace PRIDALOR.CustomControls
{
    /// <summary>
    /// One link found by HyperlinkLabel.GetText: its title text, its address and where the title
    /// starts in the cleaned text.
    /// </summary>
    public class HyperlinkLabelLink
    {
        public HyperlinkLabelLink(string title, string url, int index)
        {
            Text = title;
            Link = url;
            Start = index;
        }

        public string Text { get; }

        public string Link { get; }

        public int Start { get; }
    }
}
