/*
 * Lets the user remove one of their saved locations. DeleteLocationCommand passes a LocationsModel
 * to DeleteLocation, which loads the stored login from the local database and refuses to delete
 * either the only remaining location or the current location. Otherwise it posts a delete request
 * to the web API. On success it removes the matching entry from LocationsList, which the view
 * observes, and sets APIConstants.IsFromAddDeleteSearchLoc. IsLoading stays true for the whole
 * operation, and exceptions are logged rather than rethrown.
 */
using PRIDALOR.Models;
using PRIDALOR.Resx;
using PRIDALOR.Services;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.WebAPI;
using PRIDALOR.Services.WebAPI.WebApiServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PRIDALOR.PCLUtils;
using PRIDALOR.ViewModels.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using PRIDALOR.Models.EnumList;

namespace PRIDALOR.ViewModels
{
    public class LocationsViewModel : BaseViewModel
    {
        #region Private Variables

        /// <summary>
        /// The is loading
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// The locations list
        /// </summary>
        private ObservableCollection<LocationsModel> _locationsList;

        /// <summary>
        /// The login details
        /// </summary>
        private List<PRIDALOR.Services.DataBase.Tables.UserLoginDetails> LoginDetails = new List<Services.DataBase.Tables.UserLoginDetails>();
        #endregion
        #region Constructors
        public LocationsViewModel()
        {

        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is loading.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loading; otherwise, <c>false</c>.
        /// </value>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                RaisePropertyChanged(() => IsLoading);
            }
        }
        /// <summary>
        /// Gets or sets the locations list.
        /// </summary>
        /// <value>
        /// The locations list.
        /// </value>
        public ObservableCollection<LocationsModel> LocationsList
        {
            get { return _locationsList; }
            set
            {
                _locationsList = value;
                RaisePropertyChanged(() => LocationsList);
            }
        }
        #endregion
        #region Commands
        /// <summary>
        /// Gets the delete command allert.
        /// </summary>
        /// <value>
        /// The delete command allert.
        /// </value>
        public ICommand DeleteLocationCommand
        {
            get
            {
                // A new Command is built on every read of the property, and the bound item becomes
                // the deleteModel argument.
                return new Command<LocationsModel>(
                    (deleteModel) =>
                    {
                        DeleteLocation(deleteModel);
                    });
            }
        }

        /// <summary>
        /// Deletes the specified delete model.
        /// </summary>
        /// <param name="deleteModel">The delete model.</param>
        private async void DeleteLocation(LocationsModel deleteModel)
        {
            // DeleteLocation is async void and cannot be awaited by the command, so every failure
            // has to be caught here.
            try
            {
                IsLoading = true;
                // The LoginDetails field is overwritten on each call with whatever the database
                // currently holds.
                LoginDetails = await UserinfoDbServices.GetUserLogindetails();

                // With no stored login, no request is sent and the generic delete-failed alert is
                // shown.
                if (LoginDetails.Any())
                {

                    // The count check runs before the current-location check, so a sole location
                    // that is also current gets the last-location message.
                    if (LocationsList.Count == 1)
                    {
                        // The message names the remaining entry as "StateName, CityName".
                        var str = string.Format(AppResources.NoDeleteMsg, LocationsList[0].StateName + ", " + LocationsList[0].CityName);
                        await Application.Current.MainPage.DisplayAlert("", str, AppResources.Okay);
                    }
                    else if (deleteModel.IsCurrentLocation)
                    {
                        await Application.Current.MainPage.DisplayAlert("", AppResources.currentLocationMesg, AppResources.Okay);
                    }
                    else
                    {
                        string url = APIConstants.DeleteUserLocations;

                        JObject bodyparams = new JObject();
                        // UserProfileID is filled from the TypeOfRole value of the first stored
                        // login row.
                        bodyparams.Add("UserProfileID", LoginDetails[0].TypeOfRole);
                        bodyparams.Add("DistrictID", deleteModel.DistrictId);
                        // Karnataka and UTTRAKHAND locations are identified by an ASD ID, and all
                        // other states by a block ID. The same split is repeated for the local
                        // lookup below.
                        if (deleteModel.StateID == (int)StateEnum.Karnataka || deleteModel.StateID == (int)StateEnum.UTTRAKHAND)
                        {
                            bodyparams.Add("AsdID", deleteModel.TempAsdID);
                        }
                        else
                        {
                            bodyparams.Add("BlockID", deleteModel.TempBlockID);
                        }
                        // Connectivity is checked only after the body is built. When offline,
                        // nothing is sent and the user is asked to connect.
                        if (Utils.CheckInternet())
                        {
                            var response = await UserinfoApiServices.DeleteUserLocation(bodyparams, url);
                            if (response.IsSuccessful)
                            {
                                // This flag is set only after the server confirms the delete.
                                APIConstants.IsFromAddDeleteSearchLoc = true;
                                LocationsModel deleteLocation = new LocationsModel();
                                // The local entry is found by district plus AsdID or BlockId,
                                // using the same state split as the request.
                                if (deleteModel.StateID == (int)StateEnum.Karnataka || deleteModel.StateID == (int)StateEnum.UTTRAKHAND)
                                {
                                    deleteLocation = LocationsList.FirstOrDefault(a => a.DistrictId == deleteModel.DistrictId && a.AsdID == deleteModel.AsdID);
                                }
                                else
                                {
                                    deleteLocation = LocationsList.FirstOrDefault(a => a.DistrictId == deleteModel.DistrictId && a.BlockId == deleteModel.BlockId);
                                }
                                // If nothing matches, the list is left unchanged, but the success
                                // toast is still shown.
                                if (deleteLocation != null)
                                LocationsList.Remove(deleteLocation);
                                DependencyService.Get<IAndroidToast>().ShowToast(AppResources.Deletelocsucess);
                            }
                            else
                            {
                                // A server-supplied error message is preferred, and the generic
                                // failure text is used only when it is null or empty.
                                if (!string.IsNullOrEmpty(response.ErrorMessage))
                                {
                                    await Application.Current.MainPage.DisplayAlert("", response.ErrorMessage, AppResources.Okay);
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("", AppResources.Deletelocfail, AppResources.Okay);
                                }
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("", AppResources.plsconnecttoInternet, AppResources.Okay);
                        }
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("", AppResources.Deletelocfail, AppResources.Okay);
                }


            }
            catch (Exception ex)
            {
                // IsLoading is cleared both here and after the try block, so the loader also stops
                // after an exception.
                IsLoading = false;
                PridalorErrorLogging.Write(ex);
            }
            IsLoading = false;
        }
        #endregion

    }
}
