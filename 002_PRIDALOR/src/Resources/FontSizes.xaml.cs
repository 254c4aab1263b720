using Xamarin.Forms.Xaml;

namespace PRIDALOR.Resources
{
    /// <summary>
    /// FontSizes
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FontSizes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FontSizes"/> class.
        /// </summary>
        public FontSizes()
        {
            // Loads the XAML size entries; skipping it leaves this dictionary empty.
            this.InitializeComponent();
        }
    }
}
