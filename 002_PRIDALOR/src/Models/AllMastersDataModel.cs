/*
 * Describes the master lookup data that arrives in one reply: a success flag with messages, and
 * separate lists of titles, states, districts, language types, blocks, ASDs, genders and country
 * codes. Each row type is a flat property bag keyed by an integer id with a display name. Most row
 * types also carry a language type and a refresh time, and the refresh time is kept as text rather
 * than parsed. Block and ASD rows are bindable. Only their StateId and Favourite setters raise
 * change notification, so a bound view refreshes when those two change but not when the other
 * properties are reassigned.
 */
using System.Collections.Generic;

namespace PRIDALOR.Models
{
    /// <summary>
    /// Wrapper for the combined master reply. None of the lists is created here, so each stays null
    /// unless it is assigned.
    /// </summary>
    public class AllMastersDataModel
    {
        public bool IsSuccessful { get; set; }

        public string SuccessMessage { get; set; }

        public string ErrorMessage { get; set; }

        public IList<ObjTitleMasterList> ObjTitleMasterList { get; set; }

        public IList<objStateMasterList> ObjStateMasterList { get; set; }

        public IList<objDistrictMasterList> ObjDistrictMasterList { get; set; }

        public IList<ObjLanguageTypeMasterList> ObjLanguageTypeMasterList { get; set; }

        public IList<objBlockMasterList> ObjBlockMasterList { get; set; }

        public IList<ObjAsdMasterList> ObjAsdMasterList { get; set; }

        public IList<objGenderMasterList> ObjGenderMasterList { get; set; }

        public IList<ObjCountryCodeMasterList> ObjCountryCodeMasterList { get; set; }
    }

    public class ObjLanguageTypeMasterList
    {
        public int LanguageTypeId { get; set; }

        public string LanguageTypeName { get; set; }

        public string RefreshDateTime { get; set; }

        public string Culture { get; set; }
    }

    public class ObjCountryCodeMasterList
    {
        public int CountryCodeId { get; set; }

        public string CountryCodes { get; set; }

        public string CountryName { get; set; }

        public string RefreshDateTime { get; set; }
    }

    public class ObjTitleMasterList
    {
        public int TitleID { get; set; }
        public string TitleName { get; set; }
        public string LanguageType { get; set; }
        public string RefreshDateTime { get; set; }
    }
    /// <summary>
    /// This language row type is not held by AllMastersDataModel, which carries
    /// ObjLanguageTypeMasterList instead.
    /// </summary>
    public class objLanguageMasterList
    {
        public int LanguageID { get; set; }
        public string LanguageName { get; set; }
        public string RefreshDateTime { get; set; }
    }
    public class objStateMasterList
    {
        public int StateID { get; set; }
        public string StateName { get; set; }
        public string RefreshDateTime { get; set; }
        public string LanguageType { get; set; }
    }
    public class objDistrictMasterList
    {
        public int ScientistID { get; set; }
        public int StateID { get; set; }
        public int DistrictID { get; set; }
        public string DistrictName { get; set; }
        public string LanguageType { get; set; }
        public string RefreshDateTime { get; set; }
    }
    public class ObjAsdMasterList : PRIDALOR.ViewModels.Shared.ExtendedBindableObject
    {
        /// <summary>
        /// Backing fields for the two notifying properties. The remaining properties are
        /// auto-properties and raise no change events.
        /// </summary>
        int _stateId;
        bool _favourite;

        public int AsdID { get; set; }
        public int DistrictID { get; set; }
        public string AsdName { get; set; }
        public string LanguageType { get; set; }
        public string RefreshDateTime { get; set; }
        public int ScientistID { get; set; }

        public int StateId
        {
            set
            {
                _stateId = value;
                RaisePropertyChanged(() => StateId);
            }
            get
            {
                return _stateId;
            }
        }
        /// <summary>
        /// The setter does not compare the old and new values, so setting Favourite raises a change
        /// event even when the value is unchanged.
        /// </summary>
        public bool Favourite
        {
            set
            {
                _favourite = value;
                RaisePropertyChanged(() => Favourite);
            }
            get
            {
                return _favourite;
            }
        }
    }

    /// <summary>
    /// Same shape as ObjAsdMasterList, with BlockID and BlockName in place of the ASD fields, and
    /// with the same two notifying properties.
    /// </summary>
    public class objBlockMasterList : PRIDALOR.ViewModels.Shared.ExtendedBindableObject
    {
        int _stateId;
        bool _favourite;

        public int BlockID { get; set; }
        public int DistrictID { get; set; }
        public string BlockName { get; set; }
        public string LanguageType { get; set; }
        public string RefreshDateTime { get; set; }
        public int ScientistID { get; set; }
        
        public int StateId
        {
            set
            {
                _stateId = value;
                RaisePropertyChanged(() => StateId);
            }
            get
            {
                return _stateId;
            }
        }
        public bool Favourite
        {
            set
            {
                _favourite = value;
                RaisePropertyChanged(() => Favourite);
            }
            get
            {
                return _favourite;
            }
        }
    }

    public class objGenderMasterList
    {
        public int GenderID { get; set; }
        public string GenderName { get; set; }
        public string LanguageType { get; set; }
        public string RefreshDateTime { get; set; }
    }
}
