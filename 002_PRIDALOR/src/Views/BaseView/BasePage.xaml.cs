using System;
using PRIDALOR.Dependencies;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace PRIDALOR.Views.BaseView
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class BasePage : ContentPage
    {
        public BasePage()
        {
            InitializeComponent();
            // Keeps the template's top bar out of the iOS status bar and notch areas, since this
            // page hides the system navigation bar.
            On<iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// This hides Page.IsBusy with a plain auto-property. It raises no change notification and
        /// does not drive the spinner, which follows IsLoading.
        /// </summary>
        public bool IsBusy { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-applied on every appearance so that returning to a page restores the status bar
            // colour. The indexer throws if the app resources lack a "PrimaryColor" key, and the
            // cast throws if that entry is not a Color.
            var statusBar = DependencyService.Resolve<IStatusBar>();
            statusBar.SetStatusBar((Color)Xamarin.Forms.Application.Current.Resources["PrimaryColor"]);
        }


        //Properties:

        /// <summary>
        /// Gets or sets the selected bottom tab index.
        /// </summary>
        public int TabIndexValue
        {
            // The template's DataTriggers compare this to 0 (home), 1 (past weather), 2 (forecast)
            // and 3 (locations) to turn that tab yellow. The default is 0, so every new page
            // highlights home unless it sets another value.
            get { return (int)GetValue(TabIndexValueProperty); }
            set { SetValue(TabIndexValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the left icon source.
        /// </summary>
        public string LeftIconSource
        {
            get { return (string)GetValue(LeftIconSourceProperty); }
            set { SetValue(LeftIconSourceProperty, value); }
        }

        /// <summary>
        /// LeftIconimage command
        /// </summary>
        public System.Windows.Input.ICommand LeftIconCommand
        {
            // The default is null, so tapping the left icon does nothing until a command is bound.
            // The left frame has no visibility binding and always occupies its column.
            get { return (System.Windows.Input.ICommand)GetValue(LeftIconCommandProperty); }
            set { SetValue(LeftIconCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NavItem1 Icon source.
        /// </summary>
        public string NavItem1IconSource
        {
            get { return (string)GetValue(NavItem1IconSourceProperty); }
            set { SetValue(NavItem1IconSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NavItem2 Icon source.
        /// </summary>
        public string NavItem2IconSource
        {
            get { return (string)GetValue(NavItem2IconSourceProperty); }
            set { SetValue(NavItem2IconSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NavItem3 Icon source.
        /// </summary>
        public string NavItem3IconSource
        {
            get { return (string)GetValue(NavItem3IconSourceProperty); }
            set { SetValue(NavItem3IconSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the NavigationBar is visible or not.
        /// </summary>
        public bool NavigationBarVisible
        {
            // The default is true. Hiding the bar removes the title, left icon and all action
            // icons together.
            get { return (bool)GetValue(NavigationBarVisibleProperty); }
            set { SetValue(NavigationBarVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Bottom Tab Bar is visible or not.
        /// </summary>
        public bool BottomTabBarVisible
        {
            // The default is true. When it is false, all four tabs and their tap handlers become
            // unreachable on this page.
            get { return (bool)GetValue(BottomTabBarVisibleProperty); }
            set { SetValue(BottomTabBarVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Location stact enable.
        /// </summary>
        public bool LocationStackEnable
        {
            get { return (bool)GetValue(LocationStackEnableProperty); }
            set { SetValue(LocationStackEnableProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ForeCast stact enable.
        /// </summary>
        public bool ForeCastStackEnable
        {
            get { return (bool)GetValue(ForeCastStackEnableProperty); }
            set { SetValue(ForeCastStackEnableProperty, value); }
        }

        /// <summary>
        /// Gets or sets the PastWeather stack enable.
        /// </summary>
        public bool PastWeatherStackEnable
        {
            get { return (bool)GetValue(PastWeatherStackEnableProperty); }
            set { SetValue(PastWeatherStackEnableProperty, value); }
        }

        /// <summary>
        /// Gets or sets the home stact enable.
        /// </summary>
        public bool HomeStackEnable
        {
            get { return (bool)GetValue(HomeStackEnableProperty); }
            set { SetValue(HomeStackEnableProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether Is NavItem1 Icon Visible.
        /// </summary>
        public bool IsNavItem1IconVisible
        {
            // The default is true, but the icon sits inside the frame bound to IsNavItem1Visible,
            // which defaults to false. Both must be true for the icon to show.
            get { return (bool)GetValue(NavItem1IconVisibleProperty); }
            set { SetValue(NavItem1IconVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets is loading
        /// </summary>
        public bool IsLoading
        {
            // When this is true, a translucent overlay covers the whole template, including both
            // bars, and blocks their taps.
            get { return (bool)GetValue(IsLoadingProperty); }
            set { SetValue(IsLoadingProperty, value); }
        }

        /// <summary>
        /// Gets or sets is title visible
        /// </summary>
        public bool IsTitleVisible
        {
            get { return (bool)GetValue(IsTitleVisibleProperty); }
            set { SetValue(IsTitleVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets title label
        /// </summary>
        public string TitleLabel
        {
            // Shown on one line and cut off at the end when too long. It is hidden if
            // IsTitleVisible is false.
            get { return (string)GetValue(TitleLabelProperty); }
            set { SetValue(TitleLabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets is sub title visible
        /// </summary>
        public bool IsSubTitleVisible
        {
            get { return (bool)GetValue(IsSubTitleVisibleProperty); }
            set { SetValue(IsSubTitleVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets sub title label
        /// </summary>
        public string SubTitleLabel
        {
            // Hidden by default, because IsSubTitleVisible defaults to false.
            get { return (string)GetValue(SubTitleLabelProperty); }
            set { SetValue(SubTitleLabelProperty, value); }
        }

        /// <summary>
        /// Gets or sets the navigation bar nav item command.
        /// </summary>
        public System.Windows.Input.ICommand NavItem1Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(NavItem1CommandProperty); }
            set { SetValue(NavItem1CommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the navigation bar nav item command.
        /// </summary>
        public System.Windows.Input.ICommand NavItem2Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(NavItem2CommandProperty); }
            set { SetValue(NavItem2CommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the navigation bar nav item command.
        /// </summary>
        public System.Windows.Input.ICommand NavItem3Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(NavItem3CommandProperty); }
            set { SetValue(NavItem3CommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether back button is visible or not.
        /// </summary>
        public bool IsBackButtonVisible
        {
            get { return (bool)GetValue(IsBackButtonVisibleProperty); }
            set { SetValue(IsBackButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether NavItem1 visible or not.
        /// </summary>
        public bool IsNavItem1Visible
        {
            // Action items 1–3 default to hidden. Each needs both its visibility flag and its
            // command set to be usable.
            get { return (bool)GetValue(IsNavItem1VisibleProperty); }
            set { SetValue(IsNavItem1VisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether NavItem2 visible or not.
        /// </summary>
        public bool IsNavItem2Visible
        {
            get { return (bool)GetValue(IsNavItem2VisibleProperty); }
            set { SetValue(IsNavItem2VisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether NavItem3 visible or not.
        /// </summary>
        public bool IsNavItem3Visible
        {
            get { return (bool)GetValue(IsNavItem3VisibleProperty); }
            set { SetValue(IsNavItem3VisibleProperty, value); }
        }

        //Bindable Properties:

        /// <summary>
        /// The TabIndexValue property.
        /// </summary>
        public static readonly BindableProperty TabIndexValueProperty =
            BindableProperty.Create("TabIndexValue", typeof(int), typeof(BasePage), 0);

        /// <summary>
        /// The LeftIconSource property.
        /// </summary>
        public static readonly BindableProperty LeftIconSourceProperty =
            BindableProperty.Create("LeftIconSource", typeof(string), typeof(BasePage), string.Empty);

        /// <summary>
        /// The LeftIconCommand property.
        /// </summary>
        public static readonly BindableProperty LeftIconCommandProperty =
            BindableProperty.Create("LeftIconCommand", typeof(System.Windows.Input.ICommand), typeof(BasePage), default(System.Windows.Input.ICommand));

        /// <summary>
        /// The NavItem1 Icon source property.
        /// </summary>
        public static readonly BindableProperty NavItem1IconSourceProperty =
            BindableProperty.Create("NavItem1IconSource", typeof(string), typeof(BasePage), string.Empty);

        /// <summary>
        /// The NavItem2 Icon source property.
        /// </summary>
        public static readonly BindableProperty NavItem2IconSourceProperty =
            BindableProperty.Create("NavItem2IconSource", typeof(string), typeof(BasePage), string.Empty);

        /// <summary>
        /// The NavItem3 Icon source property.
        /// </summary>
        public static readonly BindableProperty NavItem3IconSourceProperty =
            BindableProperty.Create("NavItem3IconSource", typeof(string), typeof(BasePage), string.Empty);

        /// <summary>
        /// The NavigationBar is visible or not.
        /// </summary>
        public static readonly BindableProperty NavigationBarVisibleProperty =
            BindableProperty.Create("NavigationBarVisible", typeof(bool), typeof(BasePage), true);


        /// <summary>
        /// The Bottom Tab Bar is visible or not.
        /// </summary>
        public static readonly BindableProperty BottomTabBarVisibleProperty =
            BindableProperty.Create("BottomTabBarVisible", typeof(bool), typeof(BasePage), true);


        /// <summary>
        /// The Location stack enable property.
        /// </summary>
        public static readonly BindableProperty LocationStackEnableProperty =
            BindableProperty.Create("LocationStackEnable", typeof(bool), typeof(BasePage), true);


        /// <summary>
        /// The ForeCast stack enable property.
        /// </summary>
        public static readonly BindableProperty ForeCastStackEnableProperty =
            BindableProperty.Create("ForeCastStackEnable", typeof(bool), typeof(BasePage), true);


        /// <summary>
        /// The PastWeather stack enable  property.
        /// </summary>
        public static readonly BindableProperty PastWeatherStackEnableProperty =
            BindableProperty.Create("PastWeatherStackEnable", typeof(bool), typeof(BasePage), true);

        /// <summary>
        /// The home  stack enable  property.
        /// </summary>
        public static readonly BindableProperty HomeStackEnableProperty =
            BindableProperty.Create("HomeStackEnable", typeof(bool), typeof(BasePage), true);


        /// <summary>
        /// The IsNavItem1Icon property.
        /// </summary>
        public static readonly BindableProperty NavItem1IconVisibleProperty =
            BindableProperty.Create("IsNavItem1IconVisible", typeof(bool), typeof(BasePage), true);

        /// <summary>
        /// The IsLoading property.
        /// </summary>
        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create("IsLoading", typeof(bool), typeof(BasePage), false);

        /// <summary>
        /// The IsTitleVisible property.
        /// </summary>
        public static readonly BindableProperty IsTitleVisibleProperty =
            BindableProperty.Create("IsTitleVisible", typeof(bool), typeof(BasePage), true);

        /// <summary>
        /// The TitleLabel property.
        /// </summary>
        public static readonly BindableProperty TitleLabelProperty =
            BindableProperty.Create("TitleLabel", typeof(string), typeof(BasePage), string.Empty);

        /// <summary>
        /// The IsSubTitleVisible property.
        /// </summary>
        public static readonly BindableProperty IsSubTitleVisibleProperty =
            BindableProperty.Create("IsSubTitleVisible", typeof(bool), typeof(BasePage), false);

        /// <summary>
        /// The SubTitleLabel property.
        /// </summary>
        public static readonly BindableProperty SubTitleLabelProperty =
            BindableProperty.Create("SubTitleLabel", typeof(string), typeof(BasePage), string.Empty);

        /// <summary>
        /// The NavItem1 command property.
        /// </summary>
        public static readonly BindableProperty NavItem1CommandProperty =
            BindableProperty.Create("NavItem1Command", typeof(System.Windows.Input.ICommand), typeof(BasePage), default(System.Windows.Input.ICommand));

        /// <summary>
        /// The NavItem2 command property.
        /// </summary>
        public static readonly BindableProperty NavItem2CommandProperty =
            BindableProperty.Create("NavItem2Command", typeof(System.Windows.Input.ICommand), typeof(BasePage), default(System.Windows.Input.ICommand));

        /// <summary>
        /// The NavItem3 command property.
        /// </summary>
        public static readonly BindableProperty NavItem3CommandProperty =
            BindableProperty.Create("NavItem3Command", typeof(System.Windows.Input.ICommand), typeof(BasePage), default(System.Windows.Input.ICommand));

        /// <summary>
        /// The IsBackButtonVisible property.
        /// </summary>
        public static readonly BindableProperty IsBackButtonVisibleProperty =
            BindableProperty.Create("IsBackButtonVisible", typeof(bool), typeof(BasePage), false);

        /// <summary>
        /// The IsNavItem1Visible property.
        /// </summary>
        public static readonly BindableProperty IsNavItem1VisibleProperty =
            BindableProperty.Create("IsNavItem1Visible", typeof(bool), typeof(BasePage), false);

        /// <summary>
        /// The IsNavItem2Visible property.
        /// </summary>
        public static readonly BindableProperty IsNavItem2VisibleProperty =
            BindableProperty.Create("IsNavItem2Visible", typeof(bool), typeof(BasePage), false);

        /// <summary>
        /// The IsNavItem3Visible property.
        /// </summary>
        public static readonly BindableProperty IsNavItem3VisibleProperty =
            BindableProperty.Create("IsNavItem3Visible", typeof(bool), typeof(BasePage), false);


        async void HomeRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // PreviousClicked is static and shared by every page, so it must be kept in step by
            // all tab handlers and by the back button. Without this guard, tapping the tab already
            // open would push or pop again.
            if(APIConstants.PreviousClicked != BottomTabs.Home)
            {
                TabIndexValue = 0;
                // While home data is still loading, the app replaces MainPage with a fresh
                // MasterPage, which discards the whole navigation stack, instead of popping to
                // root. The flag is cleared first so the next home tap pops normally.
                if (APIConstants.IsHomeDataLoading)
                {
                    APIConstants.IsHomeDataLoading = false;
                    Xamarin.Forms.Application.Current.MainPage = new MasterPage();
                }
                else
                    await Navigation.PopToRootAsync();


                // Set after the navigation completes. An exception thrown by the await leaves
                // PreviousClicked unchanged.
                APIConstants.PreviousClicked = BottomTabs.Home;
            }
        }

        async void PastWeatherRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Turned on before the await so the full-page overlay covers both bars while the push
            // runs. This keeps a second tap from reaching any tab.
            IsLoading = true;
            if (BottomTabs.Past != APIConstants.PreviousClicked)
            {
                if (Utils.CheckInternet())
                {
                    // Here the first ForecastView argument is false. The forecast tab passes true,
                    // with the same position and list.
                    await Navigation.PushAsync(new ForecastView(false, APIConstants.CurrenLocationPosition,APIConstants.ForeCastWeatherList), true);
                    // Set on the page being left, and only after the push has finished.
                    TabIndexValue = 1;
                    APIConstants.PreviousClicked = BottomTabs.Past;
                }
                else
                {
                    // An empty title shows only the localized message and an OK button.
                    await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                }
            }
            // Reached on every path, including the offline one and the guarded case where nothing
            // happens, so the overlay never stays up after a tap.
            IsLoading = false;
        }


        async void ForecastRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // As with past weather, the overlay stays up for the whole push so repeated taps are
            // swallowed.
            IsLoading = true;
            if (BottomTabs.Forecast != APIConstants.PreviousClicked)
            {
                if (Utils.CheckInternet())
                {
                    await Navigation.PushAsync(new ForecastView(true,APIConstants.CurrenLocationPosition,APIConstants.ForeCastWeatherList), true);
                    TabIndexValue = 2;
                    APIConstants.PreviousClicked = BottomTabs.Forecast;
                }
                else
                {
                    await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                }
            }
            IsLoading = false;
        }


        async void LocationRecognizer_Tapped(object sender, System.EventArgs e)
        {

            // Unlike the other push tabs, this one does not toggle IsLoading or set TabIndexValue.
            if (BottomTabs.Location != APIConstants.PreviousClicked)
            {
                if (Utils.CheckInternet())
                {
                   await Navigation.PushAsync(new LocationsView(APIConstants.LocationWeatherList), true);
                   APIConstants.PreviousClicked = BottomTabs.Location;
                }
                else
                {
                    await DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                }
            }
        }

        /// <summary>
        /// A hardware back press sets the shared tab state to the tab of the page it goes back to:
        /// a forecast or places page pushed by a tab, else Home.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var stack = Navigation.NavigationStack;
            var below = stack.Count > 1 ? stack[stack.Count - 2] : null;
            // IsPastWeather is true on the page the forecast tab opens, which loads the forecast.
            APIConstants.PreviousClicked = below is LocationsView ? BottomTabs.Location
                : below is ForecastView forecast ? (forecast.IsPastWeather ? BottomTabs.Forecast : BottomTabs.Past) : BottomTabs.Home;
            return base.OnBackButtonPressed();
        }
    }
}
