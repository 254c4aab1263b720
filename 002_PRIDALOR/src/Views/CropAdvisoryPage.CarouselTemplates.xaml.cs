/*
 * Builds the item templates for the crop advisory page's image and audio carousels, and declares
 * static media lists plus two item classes. Each template wraps a tappable image in a 60-unit-high
 * AbsoluteLayout inside a ContentView rotated 90 degrees, returned as a ViewCell. Image cells take
 * their picture from the item's ImagePath property, while audio cells always show the fixed
 * "speaker" image. Taps go to the page's OnImageClick and OnAudioClicked handlers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PRIDALOR.Services;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.ViewModels;
using PRIDALOR.Views.BaseView;
using CarouselView.FormsPlugin.Abstractions;
using Microsoft.AppCenter.Analytics;
using PCLStorage;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Services.DataBase;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Xamarin.Forms.PancakeView;
using Newtonsoft.Json;

namespace PRIDALOR.Views
{
    public partial class CropAdvisoryPage : BasePage
    {
        #region Locals
        /// <summary>
        /// These lists are static, so they belong to the class rather than to one page and keep
        /// their contents across every CropAdvisoryPage instance.
        /// </summary>
        public static List<CropAdvisoryImage> CropAdvisoryImagesList = new List<CropAdvisoryImage>();
        public static List<CropAdvisoryImage> CropAdvisoryAudiosList = new List<CropAdvisoryImage>();
        public static List<CropAdvisoryDetails> CropAdvisoryList = new List<CropAdvisoryDetails>();

        #endregion
 
        #region code for audio/image carousel view
        #region carousel templates
        /// <summary>
        /// Item template of the image carousel
        /// </summary>
        private DataTemplate CreateImageTemplate()
        {
            // The factory runs once for each cell the carousel creates, so every item gets its own
            // Image, gesture recognizer and layout.
            return new DataTemplate(() =>
            {
                var img = new Image
                {
                    Aspect = Aspect.Fill
                };
                // Only the width is proportional, so x, y and height stay absolute. In a 300-wide
                // layout, the image sits at 0,0 and is 300 by 60, which matches the layout's
                // HeightRequest.
                AbsoluteLayout.SetLayoutBounds(img, new Rectangle(0, 0, 1, 60));
                AbsoluteLayout.SetLayoutFlags(img, AbsoluteLayoutFlags.WidthProportional);
                // The binding is by name, so items need a public ImagePath property.
                img.SetBinding(Image.SourceProperty, "ImagePath");

                var tap = new TapGestureRecognizer();
                // The handler receives the tapped Image as its sender, and that Image's
                // BindingContext is the carousel item.
                tap.Tapped += OnImageClick;
                img.GestureRecognizers.Add(tap);

                var layout = new AbsoluteLayout
                {
                    HeightRequest = 60
                };
                layout.Children.Add(img);

                var content = new ContentView
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    BackgroundColor = Color.Transparent,
                    Rotation = 90,
                    Content = layout
                };

                return new ViewCell { View = content };
            });
        }

        /// <summary>
        /// Item template of the audio carousel
        /// </summary>
        private DataTemplate CreateAudioTemplate()
        {
            return new DataTemplate(() =>
            {
                // This image has no binding, so every audio cell looks the same. Only each cell's
                // BindingContext tells taps apart.
                var imv_threadaudio = new Image
                {
                    Margin = new Thickness(3, 3, 3, 3),
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Source = "speaker"
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += OnAudioClicked;
                imv_threadaudio.GestureRecognizers.Add(tap);

                var layout = new AbsoluteLayout
                {
                    HeightRequest = 60
                };
                layout.Children.Add(imv_threadaudio);

                var content = new ContentView
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    BackgroundColor = Color.Transparent,
                    Rotation = 90,
                    Content = layout
                };

                return new ViewCell { View = content };
            });
        }
        #endregion

        #endregion
}

    #region image service
    /// <summary>
    /// Its ImagePath property matches the image template's binding name.
    /// </summary>
    public class CropAdvisoryImages
{
    public string ImagePath { get; set; }
    public  int CAAID { get; set; }
    public  byte[] ImageBytes { get; set; }
    public  int Position { get; set; }
    }
    #endregion

#region audio service
    /// <summary>
    /// Field viarable for audio
    /// </summary>
public class AdvAudioImage
{
    /// <summary>
    /// This property holds an ImageSource rather than a string path, so it can be assigned straight
    /// to an Image's Source.
    /// </summary>
    public ImageSource AudioImagePath { get; set; }
    public int CAAID { get; set; }
    public string AudioPath { get; set; }
    public byte[] AudioImageBytes { get; set; }
    public bool AudioImagevisible { get; set; }
    public int AudioPosition { get; set; }
}
#endregion
}
