/*
 * Lets the user pick one of thirteen app languages, either during onboarding or as a later change,
 * depending on the constructor flag. Picking an entry in the picker only previews it:
 * PickerItemChanged rewrites the page's labels and the exit-dialog strings with hard-coded text in
 * that language and records the chosen index. The choice is committed only by the button, when
 * ChangeLanguage turns the stored index into a language code, a display name and a database row,
 * switches AppResources.Culture and reloads the labels from resources. After that, onboarding mode
 * pushes the next onboarding screen, while change mode rebuilds the main page or just pops this
 * page when the language did not change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PRIDALOR.Dependencies;
using PRIDALOR.PCLUtils;
using PRIDALOR.Resx;
using PRIDALOR.Services.DataBase.DBInterfaces;
using PRIDALOR.Services.DataBase.DBServices;
using PRIDALOR.Services.DataBase.Tables;
using PRIDALOR.ViewModels;
using PRIDALOR.Views.BaseView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using Application = Xamarin.Forms.Application;

namespace PRIDALOR.Views.OnBoard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguageSelectionView : BasePage
    {
        #region Flags
        /// <summary>
        /// Mode flag set once from the constructor argument: true for changing an existing
        /// language, false for onboarding. It selects the title and button wording in every branch
        /// below, how the button commits, and whether the back button shows the exit dialog.
        /// </summary>
        bool ichange;
        #endregion

        #region Variables
        /// <summary>
        /// The exit-dialog text and its button captions start from the current resources and are
        /// overwritten by PickerItemChanged, so the dialog appears in whichever language is being
        /// previewed. currentLanguage holds the previewed language's name, using the same spelling
        /// that ChangeLanguage stores in APIConstants.CurrentSelectedLang.
        /// </summary>
        string existMessage = AppResources.appexitmsg, currentLanguage = "English";
        string yes = AppResources.yes;
        string no = AppResources.no;
        /// <summary>
        /// Handoff between the two switches: PickerItemChanged writes the picker's index here, and
        /// ChangeLanguage reads it later instead of querying the picker again.
        /// </summary>
        int PikerSelectIndex;
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the language that
        /// was active when the page was created. languageSelection compares it with currentLanguage
        /// to decide whether anything changed.
        /// </summary>
        string prevLanan = APIConstants.CurrentSelectedLang;
        List<CurrentLanguage> _CurrentLanguage = new List<CurrentLanguage>();
        /// <summary>
        /// The order of this list fixes the picker indexes 0 to 12 that languageChangeIndex,
        /// PickerItemChanged and ChangeLanguage all switch on. Adding or reordering an entry means
        /// changing all three in the same way.
        /// </summary>
        List<string> Languages = new List<string> { AppResources.Language_en, AppResources.Language_te, AppResources.Language_hindi,
        AppResources.Language_assamese,AppResources.Language_gujarati,AppResources.Language_kannada,AppResources.Language_malayalam,
        AppResources.Language_marathi,AppResources.Language_oriya,AppResources.Language_tamil,AppResources.Language_Punjabi,AppResources.Language_Bengali,
        AppResources.Language_Mizo
        };

        #endregion
        /// <summary>
        /// The constructor of Language Selection View
        /// </summary>
        public LanguageSelectionView(bool _ischange)
        {
            // Must run first, because it creates PickerCtl, the labels and the button that the
            // following lines assign.
            InitializeComponent();
            // This title only lasts until a selection is made below, because PickerItemChanged
            // then replaces it with hard-coded text.
            PickerCtl.Title = AppResources.language;

            ichange = _ischange;
            NavigationBarVisible = false;
            BottomTabBarVisible = false;


            // The items are set before the handler is attached and before SelectedIndex is
            // assigned, so the index assignment in either branch below raises
            // SelectedIndexChanged. That runs PickerItemChanged once during construction and fills
            // the labels, PikerSelectIndex and currentLanguage before the page is shown.
            PickerCtl.ItemsSource = Languages;
            PickerCtl.SelectedIndexChanged += PickerItemChanged;
            // The returned value is discarded, and .Result makes the constructor wait until the
            // call completes.
            _ = UserinfoDbServices.GetCurentLanguage().Result;
            // Colours the status bar through a platform service, using the Color stored under the
            // "OnBoardColor" key in the application resources.
            DependencyService.Resolve<IStatusBar>().SetStatusBar((Color)App.Current.Resources["OnBoardColor"]);

            // In change mode the starting entry comes from the saved language name. In onboarding
            // mode it comes from the saved picker index instead.
            if (ichange)
            {
                lblTitle.Text = AppResources.changelang;

                imgBack.IsVisible = true;
                btn_signin.Text = AppResources.Okay;
                // Passes the static value rather than the prevLanan field, but both hold the same
                // name at this point because the field was copied from it moments earlier.
                languageChangeIndex(APIConstants.CurrentSelectedLang);

            }
            else
            {
                imgBack.IsVisible = false;
                btn_signin.Text = AppResources.next;
                lblTitle.Text = AppResources.chooseLanguage;
                // If the saved index is outside 0 to 12, PickerItemChanged falls through to its
                // English branch.
                PickerCtl.SelectedIndex = APIConstants.SelectedLanguageIndex;
            }

        }
        /// <summary>
        /// Turns a stored language name back into a picker index, in the order of the Languages
        /// list. The parameter hides the prevLanan field. Any name not listed, including null or
        /// "Mizoram", ends in the final else and selects index 12.
        /// </summary>
        public void languageChangeIndex(string prevLanan)
        {
            // string.Equals is ordinal and case-sensitive, so "english" does not match and falls
            // through to index 12.
            if (string.Equals(prevLanan, "English"))
                PickerCtl.SelectedIndex = 0;
            else if (string.Equals(prevLanan, "Telugu"))
                PickerCtl.SelectedIndex = 1;
            else if (string.Equals(prevLanan, "Hindi"))
                PickerCtl.SelectedIndex = 2;
            else if (string.Equals(prevLanan, "Assamese"))
                PickerCtl.SelectedIndex = 3;
            else if (string.Equals(prevLanan, "Gujarati"))
                PickerCtl.SelectedIndex = 4;
            else if (string.Equals(prevLanan, "Kannada"))
                PickerCtl.SelectedIndex = 5;
            else if (string.Equals(prevLanan, "Malayalam"))
                PickerCtl.SelectedIndex = 6;
            else if (string.Equals(prevLanan, "Marathi"))
                PickerCtl.SelectedIndex = 7;
            else if (string.Equals(prevLanan, "Oriya"))
                PickerCtl.SelectedIndex = 8;
            else if (string.Equals(prevLanan, "Tamil"))
                PickerCtl.SelectedIndex = 9;
            else if (string.Equals(prevLanan, "Punjabi"))
                PickerCtl.SelectedIndex = 10;
            else if (string.Equals(prevLanan, "Bengali"))
                PickerCtl.SelectedIndex = 11;
            else
                PickerCtl.SelectedIndex = 12;
        }

        #region Methods
        /// <summary>
        /// Runs whenever the picker's index changes, including the assignments made in the
        /// constructor. It only previews the choice: the labels, the exit-dialog strings and
        /// currentLanguage change, while APIConstants, the database and AppResources.Culture stay
        /// untouched until ChangeLanguage runs.
        /// </summary>
        private void PickerItemChanged(Object sender, EventArgs e)
        {
            // Reads the index from the sender rather than PickerCtl. Index -1, meaning nothing is
            // selected, matches no branch and reaches the English else case.
            int selectedIndex = ((Picker)sender).SelectedIndex;
            PikerSelectIndex = selectedIndex;
            
            // Hard-coded text is used here because AppResources.Culture has not changed yet, so
            // the resources would still return the old language. Each branch sets the same eight
            // members, and ichange picks between the change wording and the onboarding wording.
            if (selectedIndex == 0)
            {
                PickerCtl.Title = "Preferred Language";
                lblTitle.Text = ichange ? "Change Language" : "Choose  Language";
                lblSubTitle.Text = "A Mobile App to Assist Farmers for Weather Based Farm Management";
                lbl_language.Text = "Select Language";
                btn_signin.Text = ichange ? "Okay" : "Next";

                existMessage = "Do you want to exit?";
                yes = "Yes";
                no = "No";
                currentLanguage = "English";
            }
            else if (selectedIndex == 1)
            {
                PickerCtl.Title = "ప్రిఫర్డ్ భాషా";
                lblTitle.Text = ichange ? "భాష మార్చు" : "భాష ఎంచుకోండి";
                lblSubTitle.Text = "వాతావరణ ఆదారిత వ్యవసాయ యాజమాన్యం కోసం రైతులకు సాయపడే మొబైల్\u200C యాప్\u200C";
                lbl_language.Text = "భాష ఎంచుకోండి";
                btn_signin.Text = ichange ? "ఒకే" : "తరువాత";
                existMessage = "మీరు నిష్క్రమించ దలచారా?";
                yes = "అవును";
                no = "కాదు";
                currentLanguage = "Telugu";

            }
            else if (selectedIndex == 2)
            {
                PickerCtl.Title = "पसंदीदा भाषा";
                lblTitle.Text = ichange ? "भाषा बदलें" : "भाषा चुनें";
                lblSubTitle.Text = "किसानों को मौसम-अनुसार फार्म मैनेजमेंट करने में मदद करने के लिए एक मोबाइल ऐप";
                lbl_language.Text = "भाषा चुने";
                btn_signin.Text = ichange ? "ठीक है" : "अगला";
                existMessage = "क्या आप बाहर निकलना चाहते हैं?";
                yes = "हाँ";
                no = "नहीं";
                currentLanguage = "Hindi";

            }
            else if (selectedIndex == 3)
            {
                PickerCtl.Title = "পছন্দৰ ভাষা";
                lblTitle.Text = ichange ? "ভাষা সলনি কৰক" : "ভাষা বাছক";
                lblSubTitle.Text = "বতৰ আধাৰিত ফাৰ্ম পৰিচালনাৰ বাবে কৃষকসকলক সহায় কৰিবলৈ এটা ম'বাইল এপ";
                lbl_language.Text = "ভাষা বাছনি কৰক";
                btn_signin.Text = ichange ? "ঠিক আছে" : "পৰৱৰ্তী";
                existMessage = "আপুনি ওলাই যাব বিচাৰেনে?";
                yes = "হয়";
                no = "নহয়";
                currentLanguage = "Assamese";
            }
            else if (selectedIndex == 4)
            {
                PickerCtl.Title = "પસંદગીની ભાષા";
                lblTitle.Text = ichange ? "ભાષા બદલો" : "ભાષા પસંદ કરો";
                lblSubTitle.Text = "ખેડૂતોને ઋતુ અનુસાર ફાર્મ મેનેજમેન્ટ કરવામાં મદદ કરવા માટે એક મોબાઇલ એપ્લિકેશન";
                lbl_language.Text = "ભાષા પસંદ કરો";
                btn_signin.Text = ichange ? "બરાબર" : "આગળ";
                existMessage = "શું તમે બહાર નીકળવા માંગો છો?";
                yes = "હા";
                no = "ના";
                currentLanguage = "Gujarati";
            }
            else if (selectedIndex == 5)
            {
                PickerCtl.Title = "ಆದ್ಯತೆಯ ಭಾಷೆ";
                lblTitle.Text = ichange ? "ಭಾಷೆ ಬದಲಾಯಿಸಿ" : "ಭಾಷೆಯನ್ನು ಆರಿಸಿ";
                lblSubTitle.Text = "ಹವಾಮಾನ ಆಧಾರಿತ ಕೃಷಿ ನಿರ್ವಹಣೆಗಾಗಿ ರೈತರಿಗೆ ಸಹಾಯ ಮಾಡಲು ಮೊಬೈಲ್ ಅಪ್ಲಿಕೇಶನ್";
                lbl_language.Text = "ಭಾಷೆಯನ್ನು ಆಯ್ಕೆಮಾಡಿ";
                btn_signin.Text = ichange ? "ಓಕೆ" : "ಮುಂದೆ";
                existMessage = "ನೀವು ಹೊರಹೋಗಲು ಬಯಸುವಿರಾ?";
                yes = "ಹೌದು";
                no = "ಇಲ್ಲ";
                currentLanguage = "Kannada";
            }
            else if (selectedIndex == 6)
            {
                PickerCtl.Title = "ഇഷ്ടപ്പെട്ട ഭാഷ";
                lblTitle.Text = ichange ? "ഭാഷ മാറ്റുക" : "ഭാഷ തിരഞ്ഞെടുക്കുക";
                lblSubTitle.Text = "കാലാവസ്ഥാധിഷ്ഠിത ഫാം മാനേജ്മെന്റിനായി കർഷകരെ സഹായിക്കാൻ ഒരു മൊബൈൽ ആപ്പ്";
                lbl_language.Text = "ഭാഷ തിരഞ്ഞെടുക്കുക";
                btn_signin.Text = ichange ? "ഓ കെ" : "അടുത്തത്";
                existMessage = "നിങ്ങൾ എക്സിറ്റ് ആകാൻ ആഗ്രഹിക്കുന്നുവോ?";
                yes = "അതെ";
                no = "ഇല്ല";
                currentLanguage = "Malayalam";
            }

            else if (selectedIndex == 7)
            {
                PickerCtl.Title = "पसंतीची भाषा";
                lblTitle.Text = ichange ? "भाषा बदला" : "भाषा";
                lblSubTitle.Text = "हवामानावर आधारित शेती व्यवस्थापनासाठी शेतक-यांना मदत करण्यासाठी मोबाइल ॲप";
                lbl_language.Text = "भाषा निवडा";
                btn_signin.Text = ichange ? "ओ के" : "नेक्स्ट";
                existMessage = "तुम्हाला एक्सिट करायचे आहे का";
                yes = "होय";
                no = "नाही";
                currentLanguage = "Marathi";
            }

            else if (selectedIndex == 8)
            {
                PickerCtl.Title = "ପସନ୍ଦର ଭାଷା";
                lblTitle.Text = ichange ? "ଭାଷା ପରିବର୍ତ୍ତନ " : "ଭାଷା ବାଛନ୍ତୁ";
                lblSubTitle.Text = "ପାଣିପାଗ ଆଧାରିତ ଫାର୍ମ ପରିଚାଳନା ପାଇଁ କୃଷକମାନଙ୍କୁ ସାହାଯ୍ୟ କରିବା ପାଇଁ ଏକ ମୋବାଇଲ୍ ଆପ୍";
                lbl_language.Text = "ଭାଷା ଚୟନ କରନ୍ତୁ";
                btn_signin.Text = ichange ? "ଠିକ ଅଛି" : "ପରବର୍ତ୍ତୀ";
                existMessage = "ଆପଣ ବାହାରି ଯିବାକୁ ଚାହାଁନ୍ତିକି";
                yes = "ହଁ";
                no = "ନାଇଁ ";
                currentLanguage = "Oriya";
            }

            else if (selectedIndex == 9)
            {
                PickerCtl.Title = "விருப்பமான மொழி";
                lblTitle.Text = ichange ? "மொழியை மாற்று" : "மொழியைத் தேர்ந்தெடுங்கள்";
                lblSubTitle.Text = "வானிலை அடிப்படையிலான விவசாய மேலாண்மைக்கு விவசாயிகளுக்கு உதவுவதற்கான ஒரு மொபைல் செயலி";
                lbl_language.Text = "மொழியைத் தேர்ந்தெடுங்கள்";
                btn_signin.Text = ichange ? "ஓகே" : "அடுத்தது";
                existMessage = "நீங்கள் வெளியேற விரும்புகிறீர்களா";
                yes = "ஆமாம்.";
                no = "இல்லை";
                currentLanguage = "Tamil";
            }
            else if (selectedIndex == 10)
            {
                PickerCtl.Title = "ਪਸੰਦੀਦਾ ਭਾਸ਼ਾ";
                lblTitle.Text = ichange ? "ਭਾਸ਼ਾ ਬਦਲੋ" : "ਭਾਸ਼ਾ ਚੁਣੋ";
                lblSubTitle.Text = "ਮੌਸਮ ਅਧਾਰਿਤ ਖੇਤੀ ਪ੍ਰਬੰਧਨ ਦੇ ਲਈ ਕਿਸਾਨਾਂ ਦੀ ਮਦਦ ਕਰਨ ਲਈ ਮੋਬਾਈਲ ਐਪ";
                lbl_language.Text = "ਸਾਈਨ ਅੱਪ";
                btn_signin.Text = ichange ? "ਠੀਕ ਹੈ" : "ਅਗਲਾ";
                existMessage = "ਕੀ ਤੁਸੀਂ ਬਾਹਰ ਜਾਣਾ ਚਾਹੁੰਦੇ ਹੋ?";
                yes = "ਹਾਂ";
                no = "ਨਹੀਂ";
                currentLanguage = "Punjabi";
            }
            else if (selectedIndex == 11)
            {
                PickerCtl.Title = "পছন্দের ভাষা";
                lblTitle.Text = ichange ? "ভাষা পরিবর্তন করুন" : "ভাষা চয়ন করুন";
                lblSubTitle.Text = "একটি মোবাইল অ্যাপ যা কৃষকদের আবহাওয়া ভিত্তিক খামার ব্যবস্থাপনায় সহায়তা করবে";
                lbl_language.Text = "ভাষা চয়ন করুন";
                btn_signin.Text = ichange ? "ঠিক আছে" : "পোরের";
                existMessage = "আপনি কি প্রস্থান করতে চান?";
                yes = "হ্যাঁ";
                no = "না";
                currentLanguage = "Bengali";
            }
            else if (selectedIndex == 12)
            {
                PickerCtl.Title = "Tawng duhzawng";
                lblTitle.Text = ichange ? "Tawng thlakna" : "Tawng Thlang rawh";
                lblSubTitle.Text = "Weather Based Farm Management lamah Loneitute tanpuina tur Mobile App";
                lbl_language.Text = "Tawng Thlang rawh";
                btn_signin.Text = ichange ? "Okay" : "A Dawt";
                existMessage = "I chhuak duh em?";
                yes = "Aw";
                no = "No";
                // This name has to equal the one ChangeLanguage stores for index 12, or
                // languageSelection would see a difference where there is none.
                currentLanguage = "Mizoram";
            }

            else
            {
                PickerCtl.Title = "Preferred Language";
                lblTitle.Text = ichange ? "Change Language" : "Choose  Language";
                lblSubTitle.Text = "A Mobile App to Assist Farmers for Weather Based Farm Management";
                lbl_language.Text = "Select Language";
                btn_signin.Text = ichange ? "Okay" : "Next";

                existMessage = "Do you want to exit?";
                yes = "Yes";
                no = "No";
                currentLanguage = "English";
            }

        }
        /// <summary>
        /// Commits the index last stored by PickerItemChanged. For example, index 7 stores the code
        /// "mr", the name "Marathi" and a CurrentLanguage row with id 5. The row ids do not follow
        /// picker order (English 2, Telugu 1, Hindi 4), so the index and the id cannot be swapped
        /// for each other. The culture and the labels are then refreshed from resources.
        /// </summary>
        public void ChangeLanguage()
        {
            int selectedIndex = PikerSelectIndex;
            // The index is saved so that onboarding mode can reselect the same entry the next time
            // this page is built.
            APIConstants.SelectedLanguageIndex = selectedIndex;
            // Sets the APIConstants.IsProfileLoad flag to true on every commit, whichever language
            // was picked.
            APIConstants.IsProfileLoad = true;

            if (selectedIndex == 0)
            {
                APIConstants.Current_Lang = "en";
                APIConstants.CurrentSelectedLang = "English";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage { CurrentLanguageId = 2,
                LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 1)
            {
                APIConstants.Current_Lang = "te";
                APIConstants.CurrentSelectedLang = "Telugu";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 1,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 2)
            {
                APIConstants.Current_Lang = "hi";
                APIConstants.CurrentSelectedLang = "Hindi";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 4,
                    LanguageName = APIConstants.CurrentSelectedLang
                });

            }
            else if (selectedIndex == 3)
            {
                APIConstants.Current_Lang = "as";
                APIConstants.CurrentSelectedLang = "Assamese";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 7,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 4)
            {
                APIConstants.Current_Lang = "gu";
                APIConstants.CurrentSelectedLang = "Gujarati";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 8,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 5)
            {
                APIConstants.Current_Lang = "kn";
                APIConstants.CurrentSelectedLang = "Kannada";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 9,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 6)
            {
                APIConstants.Current_Lang = "ml";
                APIConstants.CurrentSelectedLang = "Malayalam";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 10,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }

            else if (selectedIndex == 7)
            {
                APIConstants.Current_Lang = "mr";
                APIConstants.CurrentSelectedLang = "Marathi";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 5,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }

            else if (selectedIndex == 8)
            {
                APIConstants.Current_Lang = "or";
                APIConstants.CurrentSelectedLang = "Oriya";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 11,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }

            else if (selectedIndex == 9)
            {
                APIConstants.Current_Lang = "ta";
                APIConstants.CurrentSelectedLang = "Tamil";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 12,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 10)
            {
                APIConstants.Current_Lang = "pa";
                APIConstants.CurrentSelectedLang = "Punjabi";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 13,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 11)
            {
                APIConstants.Current_Lang = "bn";
                APIConstants.CurrentSelectedLang = "Bengali";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 14,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            else if (selectedIndex == 12)
            {
                // The culture code here is the one AppResources.Culture will be switched to for
                // this entry.
                APIConstants.Current_Lang = "ar-EG";
                APIConstants.CurrentSelectedLang = "Mizoram";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 15,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }

            else
            {
                APIConstants.Current_Lang = "en";
                APIConstants.CurrentSelectedLang = "English";
                UserinfoDbServices.InsertCurrentLanguage(new CurrentLanguage
                {
                    CurrentLanguageId = 2,
                    LanguageName = APIConstants.CurrentSelectedLang
                });
            }
            // From here on AppResources returns strings for this culture, so the labels below and
            // any page built afterwards use the new language.
            AppResources.Culture = new CultureInfo(APIConstants.Current_Lang);

            // Replaces the hard-coded preview text with resource strings. Both sources must stay
            // consistent, or the wording would change when the button is pressed.
            PickerCtl.Title = AppResources.language;
            lblTitle.Text = ichange ? AppResources.changelang : AppResources.chooseLanguage;
            lblSubTitle.Text = AppResources.registerSubTitle;
            lbl_language.Text = AppResources.selectLanguage;
            btn_signin.Text = ichange ? AppResources.Okay : AppResources.next;

        }

        #endregion
        #region Events
        /// <summary>
        /// Onboarding mode always commits and then moves on, even when the default language was
        /// kept. Change mode hands over to languageSelection, which may skip committing.
        /// </summary>
        private async void btn_signin_Clicked(object sender, EventArgs e)
        {
            if (!ichange)
            {
                ChangeLanguage();
                // Presents the next onboarding screen modally inside its own NavigationPage,
                // without animation.
                await Navigation.PushModalAsync(new NavigationPage(new OnBoardScreenOne(true)), false);
            }
            else
                languageSelection();
        }
        /// <summary>
        /// Giving the picker focus opens its selection list, so the surrounding frame acts as part
        /// of the picker.
        /// </summary>
        private void PickerFrame_Clicked(object sender, EventArgs e)
        {
            PickerCtl.Focus();
        }
        #endregion
        #region Overriding/Dependency Step.
        /// <summary>
        /// Returns true in both modes, so the platform's default back action never runs. In change
        /// mode a hardware back press therefore does nothing. In onboarding mode it asks whether to
        /// exit, using the strings of the language being previewed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (!ichange)
            {
                // The override must return a bool at once, so the dialog is started on the main
                // thread and awaited there. The answer is handled after true has already been
                // returned.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await DisplayAlert("", existMessage, yes, no);

                    if (result)
                    {
                        // Only Android gets the close call, so confirming the dialog on other
                        // platforms just dismisses it.
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            DependencyService.Get<IAndroidToast>().CloseApp();
                        }
                    }
                });
            }

            return true;
        }

        /// <summary>
        /// Pops this page off the navigation stack without committing any previewed language.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        public async void navigationBack()
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Decides what the change-mode button does. If the previewed name equals the name captured
        /// at construction, for example both "Tamil", the page is popped and nothing is saved.
        /// Otherwise the language is committed and the main page is replaced.
        /// </summary>
        public async void languageSelection()
        {
            if (string.Equals(prevLanan, currentLanguage))
                await Navigation.PopAsync();
            else
            {
                IsLoading = true;
                ChangeLanguage();
                // Replacing MainPage discards the existing page stack, so the pages are built
                // again and read their text under the new culture. This page is not popped
                // afterwards, because it is no longer part of the app's page tree.
                Application.Current.MainPage = new MasterPage();
                
                IsLoading = false;
            }
        }
        #endregion
    }
}
