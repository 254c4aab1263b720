using PRIDALOR.Classes;
using PRIDALOR.ViewModels.GeneralViewModel;
using PRIDALOR.ViewModels.ResourcesViewModel;
using Plugin.Geolocator.Abstractions;
using DLToolkit.Forms.Controls;
using CarouselView.FormsPlugin.Abstractions;
using PRIDALOR.Converters;
using ImageCircle.Forms.Plugin.Abstractions;
using PRIDALOR.Models.GeneralModels;
using PRIDALOR.Models.ResourcesModel;
using PRIDALOR.Services.GeneralService;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using PRIDALOR.Services.FeedbackService;
using FFImageLoading.Forms;
using PRIDALOR.Classes.Resources;
using System.ComponentModel;
using PRIDALOR.Attributes;
using PRIDALOR.Classes.ClassesModelsDb;
using PRIDALOR.ClassesRepository.Settings;
using PRIDALOR.Controls;
using PRIDALOR.ViewModels.CloudViewModel;
using PRIDALOR.ViewModels.ClassesViewModel;
using PRIDALOR.Models.StatusCode;
using PRIDALOR.Services.ResourcesService;
using PRIDALOR.Controls.Toasts;
using PRIDALOR.Views.ResourcesViews.Queues;
using PRIDALOR.Classes.ResourcesRepository.Chat;
using PRIDALOR.Controls.Alert;
using PRIDALOR.Controls.Loader;
using PRIDALOR.Views.Locations;
using PRIDALOR.Classes.ResourcesRepository.Indicators;
using PRIDALOR.Controls.Forms;
using PRIDALOR.Converters.Resources;
using PRIDALOR.Services.Files;
using PRIDALOR.Themes;
using PRIDALOR.ViewModels.HistoryViewModel;
using PRIDALOR.ViewModels.ItemsViewModel;
using PRIDALOR.ViewModels.ResourcesViewModel.Chat;
using PRIDALOR.Views.Popup;
using PRIDALOR.Views.Profile;
using PRIDALOR.Views.Settings;
using PRIDALOR.ViewModels.ResourcesViewModel.GoogleMaps;
using PRIDALOR.Views.Resources.GoogleMaps;
using PRIDALOR.Views.UserViews;
using PRIDALOR.Controls.CloudPickerCarrousel;
using PRIDALOR.Controls.ChatWidgets;
using PRIDALOR.ViewModels.SharedGoogleMapViewModel;
using PRIDALOR.ViewModels.WeatherViewModel;
using PRIDALOR.Views.BaseView;

namespace PRIDALOR.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : BasePage, INotifyPropertyChanged
    {
    }
}
