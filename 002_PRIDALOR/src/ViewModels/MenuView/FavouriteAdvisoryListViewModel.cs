/*
 * Keeps loading and no-data flags and a favourites list that the page binds to. Each setter raises
 * PropertyChanged so bindings follow the new value. A swipe hands the item to DeleteFavourite,
 * which reads the stored login, checks connectivity and posts the removal. Only a successful reply
 * drops the item from LocationsList and from APIConstants.CropAdvisoryFavouriteList. Nothing in
 * this class assigns LocationsList; if it is still null when a removal succeeds, the Remove throws
 * and the catch logs it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using PRIDALOR.Models;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.WebAPI.WebApiServices;
using PRIDALOR.ViewModels.Shared;
using Xamarin.Forms;

namespace PRIDALOR.ViewModels.MenuView
{
    /// <summary>
    /// Backs the favourite advisories screen and sends removals to the server.
    /// </summary>
    public class FavouriteAdvisoryListViewModel : BaseViewModel
    {
        private bool _isLoading;
        private bool _isNoData;
        private ObservableCollection<ObjCropAdvisoryFavList> _locationsList;
        /// <summary>
        /// Reloaded from the local database on every removal; only its first row is read.
        /// </summary>
        private List<PRIDALOR.Services.DataBase.Tables.UserLoginDetails> LoginDetails = new List<Services.DataBase.Tables.UserLoginDetails>();

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }

        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                _isNoData = value;
                RaisePropertyChanged(() => IsNoData);
            }
        }

        public ObservableCollection<ObjCropAdvisoryFavList> LocationsList
        {
            get { return _locationsList; }
            set
            {
                _locationsList = value;
                RaisePropertyChanged(() => LocationsList);
            }
        }

        /// <summary>
        /// The swipe's remove item: takes the favourite it was swiped on.
        /// </summary>
        public ICommand DeleteLocationCommand
        {
            get
            {
                // Each read of the property builds a new Command. A null parameter makes
                // DeleteFavourite throw on favourite.CropAdvisoryID, and that exception is logged.
                return new Command<ObjCropAdvisoryFavList>(
                    (favourite) =>
                    {
                        DeleteFavourite(favourite);
                    });
            }
        }

        /// <summary>
        /// Removes the favourite on the server, then from the list on screen and the shared
        /// favourite list; an empty list shows the no-favourites text.
        /// </summary>
        private async void DeleteFavourite(ObjCropAdvisoryFavList favourite)
        {
            // As an async void method it cannot return failures to the command, so every exception
            // is caught and only written to the error log.
            try
            {
                IsLoading = true;
                LoginDetails = await UserinfoDbServices.GetUserLogindetails();
                // With no stored login nothing is sent and no alert appears; the loading flag
                // simply goes back off.
                if (LoginDetails.Any())
                {
                    if (Utils.CheckInternet())
                    {
                        JObject bodyparams = new JObject();
                        bodyparams.Add("CropAdvisoryID", favourite.CropAdvisoryID);
                        // The profile id sent is the TypeOfRole value of the first stored login
                        // row.
                        bodyparams.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                        // The save call is reused with the delete URL. The body is a two-field
                        // object such as {"CropAdvisoryID":7,"UserProfileID":3}.
                        var response = await CropCategoryApiServices.SavetoFavoriteListAPI(bodyparams, APIConstants.DeleteCropAdvFavLocations);
                        if (response != null && response.IsSuccessful)
                        {
                            // Both lists remove by the item type's equality, which is reference
                            // equality unless the model overrides Equals.
                            LocationsList.Remove(favourite);
                            APIConstants.CropAdvisoryFavouriteList.Remove(favourite);
                            IsNoData = !LocationsList.Any();
                            APIConstants.IsFromAddDeleteSearchLoc = true;
                        }
                        else
                        {
                            // A null response, or a reply without error text, shows the generic
                            // message instead.
                            await Application.Current.MainPage.DisplayAlert("", string.IsNullOrEmpty(response?.ErrorMessage) ? AppResources.wentwrngmsg : response.ErrorMessage, AppResources.Okay);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                    }
                }
            }
            catch (Exception ex)
            {
                PridalorErrorLogging.Write(ex);
            }
            // Runs after both the try and the catch, so the spinner turns off on every path.
            IsLoading = false;
        }
    }
}
