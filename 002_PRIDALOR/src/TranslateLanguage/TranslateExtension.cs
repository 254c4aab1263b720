using System;
using PRIDALOR.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRIDALOR.TranslateLanguage
{
    /// <summary>
    /// XAML {i18n:Translate key}: the AppResources string for the key in the app's current
    /// language (AppResources.Culture, set by App.GetCurrentLanguage). The service provider is
    /// not used, so code may call ProvideValue(null).
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return AppResources.ResourceManager.GetString(Text, AppResources.Culture);
        }
    }
}
