/*
 * Code-behind for the dashboard page. The constructor shows a flag image for the current language
 * and wires a tap that lets the user pick a new language from an action sheet. Each time the page
 * appears, OnAppearing gives it a fresh Dashboard view model and points HomeCategories at
 * Categories. CategoryItemTemplate builds each list cell in code: a circular thumbnail beside a
 * grid with title, date, category icon and category label. Its styles and colors come from
 * FindStaticResource, which looks in the page's resources first and then in the application's.
 */
using PRIDALOR.CustomControls;
using PRIDALOR.Models;
using PRIDALOR.Services;
using PRIDALOR.TranslateLanguage;
using PRIDALOR.TranslateLanguage.Resources;
using PRIDALOR.ViewModels;
using PRIDALOR.Views.MapViews;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PRIDALOR.Views.BaseView;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\TabsViews\\DashboardPage.xaml")]
    public partial class DashboardPage : BasePage, INotifyPropertyChanged
    {
        private int selectedTimeView { get; set; } = 0;

        public DashboardPage()
        {
           
            InitializeComponent();

           
            #region Set Localization Current Lang
            // Only the short names RW, FR and EN choose a flag; any other value leaves lang_image
            // with whatever source the XAML gave it.
            string selectedLanguage = AppLang.LanguageShortName();

            if (selectedLanguage == "RW")
                lang_image.Source = ImageSource.FromFile("lang_rw.png");
            if (selectedLanguage == "FR")
                lang_image.Source = ImageSource.FromFile("lang_fr.png");
            if (selectedLanguage == "EN")
                lang_image.Source = ImageSource.FromFile("lang_en.png");


            #region GESTURE RECO
            //Language Pick  Tap
            TapGestureRecognizer languageTapped = new TapGestureRecognizer();
            languageTapped.Tapped += async (s, e) =>
            {
                // DisplayActionSheet returns the text of the button that was pressed, so the case
                // labels below must match these button strings exactly. Cancel, or dismissing the
                // sheet, gives a value that no case matches, and the switch then does nothing.
                var language = await this.DisplayActionSheet(AppLanguageResources.SelectLanguage, AppLanguageResources.ButtonCancelCaptialalize, null, "ENGLISH", "FRANCAIS", "KINYARWANDA");
                switch (language)
                {
                    case "ENGLISH":
                        {
                            AppLang.ChangeLanguage(AppLang.Lang.EN);
                            break;
                        }

                    case "FRANCAIS":
                        {
                            AppLang.ChangeLanguage(AppLang.Lang.FR);
                            break;
                        }

                    case "KINYARWANDA":
                        {
                            AppLang.ChangeLanguage(AppLang.Lang.RW);
                            break;
                        }
                }

            };
            language_wrapper.GestureRecognizers.Add(languageTapped);
            #endregion
            #endregion

        }

        #region OVERIDE FCT
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new view model is built on every appearance, so any state held by the previous one
            // is dropped when the user navigates back to this page.
            var viewModel = new Dashboard();
            BindingContext = viewModel;

            // The null check keeps this from failing if the named element is not there yet; when
            // it is null, the items source is simply not set.
            if (this.HomeCategories != null)
                this.HomeCategories.ItemsSource = this.Categories;
        }
        #endregion

        #region ITEM TEMPLATE
        /// <summary>
        /// Page-level resources win over application-level ones with the same key. A key found in
        /// neither gives null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// The getter builds a new DataTemplate on each access, and the list runs the factory
        /// lambda once per cell it creates. Every binding path below is resolved against that
        /// cell's item.
        /// </summary>
        private DataTemplate CategoryItemTemplate => new DataTemplate(() =>
        {
            // Decoding at 65×65 matches the requested view size, so large source images are not
            // held in memory at full resolution; the CircleTransformation added below crops the
            // result to a circle.
            var itemImage = new CachedImage
            {
                Margin = new Thickness(1, 2, 0, 3),
                Aspect = Aspect.AspectFill,
                DownsampleHeight = 65,
                DownsampleToViewSize = true,
                DownsampleWidth = 65,
                HeightRequest = 65,
                HorizontalOptions = LayoutOptions.Start,
                LoadingPlaceholder = ImageSource.FromFile("defult_crop_plane"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 65
            };
            itemImage.SetBinding(CachedImage.SourceProperty, "LocalFilePath");
            itemImage.Transformations.Add(new CircleTransformation());

            var titleLabel = new Label
            {
                Margin = new Thickness(5, 0, 5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 2,
                Style = (Style)FindStaticResource("DarkGreenRegular16"),
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            // Row 0 of detailsGrid holds the title in the star-width column and the date in the
            // auto-width column. The date keeps its natural width and the title takes the rest,
            // truncated after two lines.
            Grid.SetRow(titleLabel, 0);
            Grid.SetColumn(titleLabel, 0);

            var dateLabel = new Label
            {
                Margin = new Thickness(5, 0, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)FindStaticResource("LightGrayRegular12"),
                VerticalTextAlignment = TextAlignment.Center
            };
            dateLabel.SetBinding(Label.TextProperty, "CreatedDate");
            Grid.SetRow(dateLabel, 0);
            Grid.SetColumn(dateLabel, 1);

            var categoryImage = new Image
            {
                StyleId = "imv_categ",
                Margin = new Thickness(0, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20
            };
            categoryImage.SetBinding(Image.SourceProperty, "CCImg");
            Grid.SetRow(categoryImage, 0);
            // These row and column values refer to categoryGrid, the grid that holds this icon,
            // not to detailsGrid.
            Grid.SetColumn(categoryImage, 0);

            var categoryLabel = new Label
            {
                Margin = new Thickness(0, 0, 5, 0),
                HorizontalOptions = LayoutOptions.Start,
                Style = (Style)FindStaticResource("LightBlackRegular14"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            categoryLabel.SetBinding(Label.TextProperty, "Category");
            Grid.SetRow(categoryLabel, 0);
            Grid.SetColumn(categoryLabel, 1);

            // The -1 top margin pulls the category row up by one unit, toward the title row above
            // it.
            var categoryGrid = new Grid
            {
                Margin = new Thickness(0, -1, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            categoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            categoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            categoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            categoryGrid.Children.Add(categoryImage);
            categoryGrid.Children.Add(categoryLabel);
            Grid.SetRow(categoryGrid, 1);
            Grid.SetColumn(categoryGrid, 0);
            // Spanning both columns lets the icon and label in row 1 use the full width under the
            // title and the date.
            Grid.SetColumnSpan(categoryGrid, 2);

            var detailsGrid = new Grid
            {
                Padding = new Thickness(3, 5, 3, 5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            detailsGrid.Children.Add(titleLabel);
            detailsGrid.Children.Add(dateLabel);
            detailsGrid.Children.Add(categoryGrid);

            var itemLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            itemLayout.Children.Add(itemImage);
            itemLayout.Children.Add(detailsGrid);

            var itemFrame = new Frame
            {
                Margin = new Thickness(16, 15, 16, 3),
                Padding = new Thickness(5, 7, 5, 7),
                BackgroundColor = (Color)FindStaticResource("WhiteColor"),
                BorderColor = (Color)FindStaticResource("BorderColor"),
                HasShadow = false,
                Content = itemLayout
            };

            // The frame supplies the card border and the 16-unit side margins. It is wrapped in a
            // ViewCell because a ListView template has to produce a cell, not a bare view.
            return new ViewCell { View = itemFrame };
        });
        #endregion

    }
}
