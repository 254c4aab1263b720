// Stands in for the app's web API (APIConstants' addresses): each reply computed from the request and the
// server's data, in the flat shapes the app's models read (IsSuccessful, SuccessMessage, ErrorMessage, lists).
using Newtonsoft.Json.Linq;

namespace PridalorServer
{
    public partial class Store
    {
        // ---- Users -------------------------------------------------------------------------------

        /// <summary>api/Users/GetUserLoginDetails: the farmer registered with the mobile number sent as LogInId.</summary>
        public object Login(JObject b)
        {
            var mobile = Str(b, "LogInId").Trim();
            Farmer f;
            lock (gate) f = farmers.FirstOrDefault(x => x.Mobile == mobile);
            if (f == null) return Reply(false, "This mobile number is not registered.", new { ObjUserList = new object[0] });
            var lang = Lang(b);
            var row = new
            {
                f.UserId, RoleId = 1, RoleType = "Farmer", TypeOfRole = f.ProfileID.ToString(),
                f.FirstName, LastName = "", LogInId = f.Mobile, LogInPassword = Str(b, "LogInPassword"), ImagePath = "",
                f.StateID, f.DistrictID, f.BlockID, f.AsdID, VillageID = 0,
                StateName = NameOf(StateOf(f.StateID), lang), DistrictName = NameOf(DistrictOf(f.DistrictID), lang),
                BlockName = NameOf(BlockOf(f.BlockID), lang), AsdName = NameOf(AsdOf(f.AsdID), lang),
                f.VillageName, f.PanchayatName,
                Latitude = string.IsNullOrEmpty(f.Latitude) ? "0" : f.Latitude, Longitude = string.IsNullOrEmpty(f.Longitude) ? "0" : f.Longitude,
                f.LanguageID, LanguageName = data.Languages.FirstOrDefault(l => l.LanguageID == f.LanguageID)?.Name ?? "",
            };
            return Reply(true, null, new { ObjUserList = new[] { row } });
        }

        /// <summary>api/Users/SaveFarmer: registers a farmer (a mobile number once) with the chosen place as the first saved place.</summary>
        public object SaveFarmer(JObject b)
        {
            var mobile = Str(b, "MobileNumber").Trim();
            lock (gate)
            {
                if (farmers.Any(x => x.Mobile == mobile)) return Reply(false, "This mobile number is already registered.");
                var p = PlaceOf(b);
                var f = new Farmer
                {
                    ProfileID = nextId++, UserId = nextId++, Mobile = mobile, FirstName = Str(b, "FirstName"), GenderID = I(b, "GenderID"),
                    LanguageID = I(b, "LanguageID"), StateID = p.StateID, DistrictID = p.DistrictID, BlockID = p.BlockID, AsdID = p.AsdID,
                    VillageName = Str(b, "VillageName"), PanchayatName = Str(b, "PanchayatName"), Latitude = Str(b, "Latitude"), Longitude = Str(b, "Longitude"),
                };
                farmers.Add(f);
                places.Add(p with { UALID = nextId++, ProfileID = f.ProfileID });
                return Reply(true, null, new { NewID = f.ProfileID });
            }
        }

        /// <summary>api/Users/SaveUserLocations: adds a place to the farmer's saved places.</summary>
        public object SaveLocation(JObject b)
        {
            int profile = I(b, "UserProfileID");
            var p = PlaceOf(b);
            lock (gate)
            {
                if (FarmerOf(profile) == null) return Reply(false, "User not found.");
                if (DistrictOf(p.DistrictID) == null) return Reply(false, "Unknown district.");
                if (places.Any(x => x.ProfileID == profile && x.DistrictID == p.DistrictID && x.BlockID == p.BlockID && x.AsdID == p.AsdID))
                    return Reply(false, "This location is already added.");
                var saved = p with { UALID = nextId++, ProfileID = profile };
                places.Add(saved);
                return Reply(true, null, new { NewID = saved.UALID });
            }
        }

        /// <summary>api/Users/RemoveUserLocations: removes a saved place, named by DistrictID and BlockID or AsdID.</summary>
        public object RemoveLocation(JObject b)
        {
            int profile = I(b, "UserProfileID"), district = I(b, "DistrictID"), block = I(b, "BlockID"), asd = I(b, "AsdID");
            lock (gate)
            {
                var p = places.FirstOrDefault(x => x.ProfileID == profile && x.DistrictID == district && x.BlockID == block && x.AsdID == asd);
                if (p == null) return Reply(false, "This location is not in your saved locations.");
                places.Remove(p);
                return Reply(true, null, new { NewID = p.UALID });
            }
        }

        // ---- Masters: filtered by their parent id (0 = all) ------------------------------------------

        static readonly string[] MasterLists = { "ObjTitleMasterList", "ObjStateMasterList", "ObjDistrictMasterList", "ObjLanguageTypeMasterList",
            "ObjBlockMasterList", "ObjAsdMasterList", "ObjGenderMasterList", "ObjCountryCodeMasterList" };

        static object Masters(string list, IEnumerable<object> items)
        {
            var o = Reply(true);
            foreach (var name in MasterLists) o[name] = name == list ? JArray.FromObject(items) : new JArray();
            return o;
        }

        string Refresh => Today.ToString("yyyy-MM-dd");

        public object States(JObject b)
        {
            int id = I(b, "StateID"); var lang = Lang(b);
            return Masters("ObjStateMasterList", data.States.Where(s => id == 0 || s.StateID == id)
                .Select(s => new { s.StateID, StateName = NameOf(s, lang), RefreshDateTime = Refresh, LanguageType = lang }));
        }

        public object Districts(JObject b)
        {
            int id = I(b, "StateID"); var lang = Lang(b);
            return Masters("ObjDistrictMasterList", data.Districts.Where(d => id == 0 || d.StateID == id)
                .Select(d => new { ScientistID = 0, d.StateID, d.DistrictID, DistrictName = NameOf(d, lang), LanguageType = lang, RefreshDateTime = Refresh }));
        }

        public object Blocks(JObject b)
        {
            int id = I(b, "DistrictID"); var lang = Lang(b);
            return Masters("ObjBlockMasterList", data.Blocks.Where(x => id == 0 || x.DistrictID == id)
                .Select(x => new { x.BlockID, x.DistrictID, BlockName = NameOf(x, lang), LanguageType = lang, RefreshDateTime = Refresh,
                    ScientistID = 0, StateId = DistrictOf(x.DistrictID)?.StateID ?? 0, Favourite = false }));
        }

        public object Asds(JObject b)
        {
            int id = I(b, "DistrictID"); var lang = Lang(b);
            return Masters("ObjAsdMasterList", data.Asds.Where(x => id == 0 || x.DistrictID == id)
                .Select(x => new { x.AsdID, x.DistrictID, AsdName = NameOf(x, lang), LanguageType = lang, RefreshDateTime = Refresh,
                    ScientistID = 0, StateId = DistrictOf(x.DistrictID)?.StateID ?? 0, Favourite = false }));
        }

        public object Genders(JObject b)
        {
            int id = I(b, "GenderID"); var lang = Lang(b);
            return Masters("ObjGenderMasterList", data.Genders.Where(g => id == 0 || g.GenderID == id)
                .Select(g => new { g.GenderID, GenderName = NameOf(g, lang), LanguageType = lang, RefreshDateTime = Refresh }));
        }

        // ---- Weather ---------------------------------------------------------------------------------

        int Col(string name) => Array.IndexOf(data.WeatherColumns, name);

        WeatherPlace WeatherOf(Place p) =>
            data.Weather.FirstOrDefault(w => w.DistrictID == p.DistrictID && w.BlockID == p.BlockID && w.AsdID == p.AsdID);

        static string Compass(double deg) => new[] { "N", "NE", "E", "SE", "S", "SW", "W", "NW", "N" }[(int)Math.Round((deg % 360) / 45)];

        /// <summary>One day of a place's weather in the app's ObjWeatherForecastList shape (Day &lt; 0: observed).</summary>
        JObject WeatherRow(WeatherPlace w, double[] r, string lang, bool current)
        {
            int day = (int)r[Col("Day")];
            var date = Today.AddDays(day);
            var district = DistrictOf(w.DistrictID);
            double min = r[Col("TempMin")], max = r[Col("TempMax")], deg = r[Col("WindDegrees")];
            int cloud = (int)r[Col("CloudCover")];
            var clouds = data.CloudTexts.GetValueOrDefault(lang) ?? data.CloudTexts["English"];
            var alerts = data.WeatherAlerts.Where(a => a.DistrictID == w.DistrictID && a.Day == day
                    && ((a.BlockID == 0 && a.AsdID == 0) || (a.BlockID == w.BlockID && a.AsdID == w.AsdID)))
                .Select(a => new { WarningMessage = L(a.Message, lang), a.ColorCode, RecordDate = date.ToString("dd-MM-yyyy") });
            string F(string c) => r[Col(c)].ToString(System.Globalization.CultureInfo.InvariantCulture);
            return JObject.FromObject(new
            {
                WeatherForecastID = data.Weather.IndexOf(w) * 100 + day + 50,
                district.StateID, w.DistrictID, w.BlockID, w.AsdID,
                StateName = NameOf(StateOf(district.StateID), lang), DistrictName = NameOf(district, lang),
                BlockName = NameOf(BlockOf(w.BlockID), lang), AsdName = NameOf(AsdOf(w.AsdID), lang),
                TempMin = F("TempMin"), TempMax = F("TempMax"), TempAvg = ((min + max) / 2).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture),
                HumidityI = F("HumidityI"), HumidityII = F("HumidityII"), WindSpeed = F("WindSpeed"), Rainfall = F("Rainfall"),
                WindDirections = (decimal)deg, WindDirectionAngle = deg, WindDirection = Compass(deg),
                CloudCover = (decimal)cloud, Cloud = clouds[Math.Clamp(cloud, 0, clouds.Length - 1)], Flag = false,
                Createddate = date.ToString("yyyy-MM-dd"), Updateddate = date.ToString("yyyy-MM-dd"), RefreshDateTime = Refresh,
                ForeCastDate = date.ToString("yyyy-MM-dd"), ForeCastDate_Lang = date.ToString("dd-MM-yyyy"),
                ForeCastDate_Web = date.ToString("dd MMM", System.Globalization.CultureInfo.InvariantCulture),
                ForeCastDate_format = date.ToString("ddd, dd MMM", System.Globalization.CultureInfo.InvariantCulture),
                KisanDate = day < 0 ? date.ToString("yyyy-MM-dd") : "", KisanDate_Lang = day < 0 ? date.ToString("dd-MM-yyyy") : "",
                IsCurrentLocation = current, IsDistrict = w.BlockID == 0 && w.AsdID == 0,
                WarningAlert = alerts.ToList(), LanguageType = lang, Type = day < 0 ? "Observed" : "Forecast",
            });
        }

        static object WeatherReply(bool ok, string error, IEnumerable<JObject> next, IEnumerable<JObject> observed = null) =>
            Reply(ok, error, new
            {
                ObjWeatherForecastNextList = next.ToList(), ObjWeatherForecastPrevList = new object[0],
                ObjWeatherForecastFinalList = new object[0], ObjObservedWeatherList = (observed ?? Enumerable.Empty<JObject>()).ToList(),
            });

        /// <summary>The day a request asks about (its RefreshDateTime), as an offset from today.</summary>
        static int DayOf(JObject b) => (Date(Str(b, "RefreshDateTime"), Today).Date - Today).Days;

        /// <summary>The place's row for one day, then its district's row (once), for the dashboard and search cards.</summary>
        IEnumerable<JObject> DayRows(IEnumerable<Place> ps, int day, string lang, bool current)
        {
            var seen = new HashSet<WeatherPlace>();
            foreach (var p in ps)
                foreach (var w in new[] { WeatherOf(p), WeatherOf(p with { BlockID = 0, AsdID = 0 }) })
                    if (w != null && seen.Add(w))
                        foreach (var r in w.Rows.Where(r => (int)r[Col("Day")] == day)) yield return WeatherRow(w, r, lang, current);
        }

        /// <summary>api/Weather/GetWeatherForecastDetails: the place's forecast from the day sent onwards.</summary>
        public object Forecast(JObject b)
        {
            var w = WeatherOf(PlaceOf(b)); int from = Math.Max(0, DayOf(b)); var lang = Lang(b);
            return WeatherReply(true, null, w == null ? Enumerable.Empty<JObject>()
                : w.Rows.Where(r => r[Col("Day")] >= from).Select(r => WeatherRow(w, r, lang, false)));
        }

        /// <summary>api/Weather/GetObservedWeather: the place's observed weather of the past days.</summary>
        public object Observed(JObject b)
        {
            var w = WeatherOf(PlaceOf(b)); var lang = Lang(b);
            return WeatherReply(true, null, Enumerable.Empty<JObject>(), w == null ? null
                : w.Rows.Where(r => r[Col("Day")] < 0).OrderByDescending(r => r[Col("Day")]).Select(r => WeatherRow(w, r, lang, false)));
        }

        /// <summary>api/Weather/GetWeatherForecastDetailsByLocation: the day's weather of each saved place and its
        /// district, plus the place nearest to the Latitude/Longitude sent, flagged as the current location.</summary>
        public object ByLocation(JObject b)
        {
            int profile = I(b, "Id"); var lang = Lang(b); int day = DayOf(b);
            if (FarmerOf(profile) == null) return WeatherReply(false, "User not found.", Enumerable.Empty<JObject>());
            var rows = DayRows(PlacesOf(profile), day, lang, false).ToList();
            var lat = D(b, "Latitude"); var lon = D(b, "Longitude");
            var near = lat.HasValue && lon.HasValue ? NearestPlace(lat.Value, lon.Value) : null;
            if (near != null) rows.AddRange(DayRows(new[] { near }, day, lang, true));
            return WeatherReply(true, null, rows);
        }

        /// <summary>api/Weather/GetTodayWeather: today's weather of one place and of its district.</summary>
        public object TodayWeather(JObject b) => WeatherReply(true, null, DayRows(new[] { PlaceOf(b) }, DayOf(b), Lang(b), false).ToList());

        // ---- Crop advisories -------------------------------------------------------------------------

        static readonly string[] AdvisoryTexts = { "BriefText", "Recommendations", "WeatherCondition", "AgroAdvisoryDetails" };

        /// <summary>One advisory in the app's ObjCropAdvisoryDetail shape, with this farmer's favourite and rating.</summary>
        JObject AdvisoryRow(Advisory a, string lang, int profile)
        {
            var crop = data.Crops.First(c => c.CropID == a.CropID);
            var district = DistrictOf(a.DistrictID);
            string state = NameOf(StateOf(district.StateID), lang), dname = NameOf(district, lang),
                block = NameOf(BlockOf(a.BlockID), lang), asd = NameOf(AsdOf(a.AsdID), lang);
            var created = Today.AddDays(-a.DaysAgo);
            var text = a.Text.GetValueOrDefault(lang) ?? a.Text["English"];
            var regional = a.Text.GetValueOrDefault(data.RegionalLanguage) ?? new Dictionary<string, string>();
            Favourite fav; Feedback own; List<int> ratings;
            lock (gate)
            {
                fav = favourites.FirstOrDefault(f => f.ProfileID == profile && f.CropAdvisoryID == a.CropAdvisoryID);
                own = feedback.FirstOrDefault(f => f.ProfileID == profile && f.CropAdvisoryID == a.CropAdvisoryID);
                ratings = feedback.Where(f => f.CropAdvisoryID == a.CropAdvisoryID).Select(f => f.Rating).ToList();
            }
            var o = JObject.FromObject(new
            {
                a.CropAdvisoryID, Id = a.CropAdvisoryID, crop.CategoryID, a.CropID, ScientistID = 0, district.StateID, a.DistrictID, a.BlockID, a.AsdID,
                Createdby = 0, Updatedby = 0,
                Title = text.GetValueOrDefault("Title", ""), CropName = NameOf(crop, lang), VarietyName = crop.Variety,
                State = state, District = dname, Block = block, AsdName = asd,
                Location = string.Join(", ", new[] { block, asd, dname, state }.Where(s => s != "")),
                Category = NameOf(data.CropCategories.FirstOrDefault(c => c.CategoryID == crop.CategoryID), lang), CategoryIcon = "", CropImageURL = FileUrl(crop.Image),
                CreatedDate = created.ToString("dd-MM-yyyy"), RefreshDateTime = created.ToString("yyyy-MM-dd"),
                PeriodStartDate = created.ToString("dd-MM-yyyy"), PeriodEndDate = created.AddDays(a.ValidDays).ToString("dd-MM-yyyy"),
                a.YouTubeLink, LanguageType = lang, Type = "Farmer", RegionalLanguage = data.RegionalLanguage,
                FavouriteID = fav?.CAFLID ?? 0, FeedbackID = own?.FeedbackID ?? 0, Rating = own?.Rating ?? 0,
                AvgFeedback = ratings.Count == 0 ? 0 : (int)Math.Round(ratings.Average()), CAMID = 0,
            });
            foreach (var k in AdvisoryTexts)
            {
                o[k] = text.GetValueOrDefault(k, "");
                o[k + "Regional"] = regional.GetValueOrDefault(k, "");
            }
            return o;
        }

        static object AdvisoryReply(bool ok, string error, IEnumerable<JObject> details, IEnumerable<JObject> favs = null) =>
            Reply(ok, error, new
            {
                ObjCropAdvisoryDetailsList = details.ToList(), ObjCropAdvisoryImageList = new object[0], ObjCropAdvisoryAudioList = new object[0],
                ObjCropAdvisoryCropMappList = new object[0], ObjCropAdvisoryFavList = (favs ?? Enumerable.Empty<JObject>()).ToList(),
            });

        /// <summary>The newest advisory per crop for each place at its own level (block/ASD) and for its district.</summary>
        IEnumerable<Advisory> TopAdvisories(IEnumerable<Place> ps)
        {
            IEnumerable<Advisory> Latest(int district, int block, int asd) => data.Advisories
                .Where(a => a.DistrictID == district && a.BlockID == block && a.AsdID == asd)
                .GroupBy(a => a.CropID).Select(g => g.OrderBy(a => a.DaysAgo).First());
            return ps.SelectMany(p => (p.BlockID != 0 || p.AsdID != 0 ? Latest(p.DistrictID, p.BlockID, p.AsdID) : Enumerable.Empty<Advisory>())
                .Concat(Latest(p.DistrictID, 0, 0))).Distinct();
        }

        /// <summary>api/CropAdvisory/GetCropAdvisoryTopValues: the dashboard's advisories for the farmer's saved places
        /// (and the place nearest to the Latitude/Longitude sent).</summary>
        public object TopValues(JObject b)
        {
            int profile = I(b, "Id"); var lang = Lang(b);
            if (FarmerOf(profile) == null) return AdvisoryReply(false, "User not found.", Enumerable.Empty<JObject>());
            var ps = PlacesOf(profile);
            var lat = D(b, "Latitude"); var lon = D(b, "Longitude");
            var near = lat.HasValue && lon.HasValue ? NearestPlace(lat.Value, lon.Value) : null;
            if (near != null) ps.Add(near);
            return AdvisoryReply(true, null, TopAdvisories(ps).Select(a => AdvisoryRow(a, lang, profile)));
        }

        /// <summary>api/CropAdvisory/GetGPSCropAdvisoryTopValues: the advisories of one place and its district.</summary>
        public object GpsTopValues(JObject b) =>
            AdvisoryReply(true, null, TopAdvisories(new[] { PlaceOf(b) }).Select(a => AdvisoryRow(a, Lang(b), 0)));

        /// <summary>api/CropAdvisory/GetCropAdvisoryFavouriteRatingList: every advisory for the crop sent, newest first.</summary>
        public object CropAdvisories(JObject b)
        {
            int crop = I(b, "CropID"), profile = I(b, "Id"); var lang = Lang(b);
            return AdvisoryReply(true, null, data.Advisories.Where(a => a.CropID == crop).OrderBy(a => a.DaysAgo).Select(a => AdvisoryRow(a, lang, profile)));
        }

        /// <summary>api/CropAdvisory/GetCropAdvisoryFavouriteList: the farmer's favourite advisories.</summary>
        public object FavouriteList(JObject b)
        {
            int profile = I(b, "Id"); var lang = Lang(b);
            List<int> ids;
            lock (gate) ids = favourites.Where(f => f.ProfileID == profile).Select(f => f.CropAdvisoryID).ToList();
            return AdvisoryReply(true, null, Enumerable.Empty<JObject>(),
                ids.Select(id => data.Advisories.FirstOrDefault(a => a.CropAdvisoryID == id)).Where(a => a != null).Select(a => AdvisoryRow(a, lang, profile)));
        }

        /// <summary>api/CropAdvisory/GetCropAdvisoryAttachments: an advisory's images or audio (Type), as file addresses
        /// with the image itself as a data-URL thumbnail.</summary>
        public object Attachments(JObject b)
        {
            int id = I(b, "CropAdvisoryID"); var type = Str(b, "Type");
            var created = data.Advisories.FirstOrDefault(a => a.CropAdvisoryID == id) is Advisory adv ? Today.AddDays(-adv.DaysAgo) : Today;
            var items = data.Attachments.Where(a => a.CropAdvisoryID == id && (type == "" || a.Type == type)).Select(a => JObject.FromObject(new
            {
                a.CAAID, a.CropAdvisoryID, a.Type, ImagePath = FileUrl(a.File), ByteStream = "",
                ThumbNailImageName = a.Type == "Audio" ? "" : "data:image/png;base64," + Convert.ToBase64String(File(a.File) ?? Array.Empty<byte>()),
                Createdby = 0, Updatedby = 0, RefreshDateTime = created.ToString("yyyy-MM-dd"), CreatedDate = created.ToString("dd-MM-yyyy"),
            })).ToList();
            var reply = (JObject)AdvisoryReply(true, null, Enumerable.Empty<JObject>());
            reply["ObjCropAdvisoryImageList"] = JArray.FromObject(items);
            return reply;
        }

        /// <summary>api/CropAdvisory/GetCrops: the crops that have advisories, in the category sent (0 = all).</summary>
        public object Crops(JObject b)
        {
            int cat = I(b, "CropCategoryID"); var lang = Lang(b);
            var crops = data.Crops.Where(c => (cat == 0 || c.CategoryID == cat) && data.Advisories.Any(a => a.CropID == c.CropID))
                .Select(c => new { c.CropID, CropName = NameOf(c, lang), VarietyName = c.Variety, CropImageURL = FileUrl(c.Image), CropCategoryID = c.CategoryID, LanguageType = lang });
            return Reply(true, null, new { ObjCropAdvisoryCropMappList = crops.ToList() });
        }

        /// <summary>api/CropAdvisory/SaveCropAdvisoryFavouriteList: marks an advisory as the farmer's favourite.</summary>
        public object SaveFavourite(JObject b)
        {
            int profile = I(b, "UserProfileID"), id = I(b, "CropAdvisoryID");
            lock (gate)
            {
                if (FarmerOf(profile) == null) return Reply(false, "User not found.");
                if (!data.Advisories.Any(a => a.CropAdvisoryID == id)) return Reply(false, "Advisory not found.");
                if (favourites.Any(f => f.ProfileID == profile && f.CropAdvisoryID == id)) return Reply(false, "This advisory is already in your favourites.");
                var fav = new Favourite(nextId++, profile, id);
                favourites.Add(fav);
                return Reply(true, null, new { NewID = fav.CAFLID });
            }
        }

        /// <summary>api/CropAdvisory/RemoveCropAdvisoryFavouriteList: takes an advisory (CropAdvisoryID) off the farmer's favourites.</summary>
        public object RemoveFavourite(JObject b)
        {
            int profile = I(b, "UserProfileID"), id = I(b, "CropAdvisoryID");
            lock (gate)
            {
                var fav = favourites.FirstOrDefault(f => f.ProfileID == profile && f.CropAdvisoryID == id);
                if (fav == null) return Reply(false, "This advisory is not in your favourites.");
                favourites.Remove(fav);
                return Reply(true, null, new { NewID = fav.CAFLID });
            }
        }

        /// <summary>api/CropAdvisory/SaveCropAdvisoryFeedbackList: the farmer's rating of an advisory (a new rating replaces the old).</summary>
        public object SaveFeedback(JObject b)
        {
            int profile = I(b, "UserProfileID"), id = I(b, "CropAdvisoryID"), rating = I(b, "Rating");
            lock (gate)
            {
                if (FarmerOf(profile) == null) return Reply(false, "User not found.");
                if (!data.Advisories.Any(a => a.CropAdvisoryID == id)) return Reply(false, "Advisory not found.");
                if (rating < 1 || rating > 5) return Reply(false, "Rating must be from 1 to 5.");
                var old = feedback.FirstOrDefault(f => f.ProfileID == profile && f.CropAdvisoryID == id);
                if (old != null) feedback.Remove(old);
                var fb = new Feedback(old?.FeedbackID ?? nextId++, profile, id, rating, Str(b, "Q1"), Str(b, "Q2"), Str(b, "Comments"));
                feedback.Add(fb);
                return Reply(true, null, new { NewID = fb.FeedbackID });
            }
        }

        // ---- Notifications, nowcasts, warnings -------------------------------------------------------

        DateTime Issued(double hoursAgo) => started.AddHours(-hoursAgo);
        static string Stamp(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss");
        HashSet<int> DistrictsOf(int profile) => PlacesOf(profile).Select(p => p.DistrictID).ToHashSet();

        static object NotificationsReply(bool ok, string error, IEnumerable<object> nowcasts, IEnumerable<object> warnings) =>
            Reply(ok, error, new { ObjNotificationsDetailsList = new object[0], ObjDistrictwiseNowcastList = nowcasts.ToList(), ObjDistrictWarningsList = warnings.ToList() });

        /// <summary>api/Notifications/GetDistrictNowCast: nowcasts for the farmer's districts issued after the
        /// RefreshDateTime sent, newest first.</summary>
        public object DistrictNowcasts(JObject b)
        {
            int profile = I(b, "UserID"); var lang = Lang(b);
            if (FarmerOf(profile) == null) return NotificationsReply(false, "User not found.", new object[0], new object[0]);
            var after = Date(Str(b, "RefreshDateTime"), DateTime.MinValue); var districts = DistrictsOf(profile);
            return NotificationsReply(true, null, data.Nowcasts
                .Where(n => districts.Contains(n.DistrictID) && Issued(n.HoursAgo) > after && Issued(n.HoursAgo) <= DateTime.Now)
                .OrderByDescending(n => Issued(n.HoursAgo)).Select(n =>
                {
                    var d = DistrictOf(n.DistrictID); var t = Issued(n.HoursAgo);
                    return new
                    {
                        State_District = NameOf(StateOf(d.StateID), lang) + " - " + NameOf(d, lang), Date = t.ToString("dd-MM-yyyy"), NotifyType = "Nowcast",
                        WarningsDetails = L(n.Text, lang), TOI = t.ToString("HH:mm"), VUpTo = t.AddHours(n.ValidHours).ToString("HH:mm"), RefreshDateTime = Stamp(t),
                    };
                }), new object[0]);
        }

        /// <summary>api/Notifications/GetDistrictWarnings: district warnings for the farmer's districts issued after
        /// the RefreshDateTime sent, newest first.</summary>
        public object DistrictWarnings(JObject b)
        {
            int profile = I(b, "UserID"); var lang = Lang(b);
            if (FarmerOf(profile) == null) return NotificationsReply(false, "User not found.", new object[0], new object[0]);
            var after = Date(Str(b, "RefreshDateTime"), DateTime.MinValue); var districts = DistrictsOf(profile);
            return NotificationsReply(true, null, new object[0], data.DistrictWarnings
                .Where(w => districts.Contains(w.DistrictID) && Issued(w.HoursAgo) > after && Issued(w.HoursAgo) <= DateTime.Now)
                .OrderByDescending(w => Issued(w.HoursAgo)).Select(w => new
                {
                    District = NameOf(DistrictOf(w.DistrictID), lang), Date = Issued(w.HoursAgo).Date.AddDays(w.Day).ToString("dd-MM-yyyy"),
                    Day = "Day " + (w.Day + 1), NotifyType = "Warnings", Warning = L(w.Text, lang), w.ColorCode, RefreshDateTime = Stamp(Issued(w.HoursAgo)),
                }));
        }

        /// <summary>The farmer's notifications: the nowcasts and warnings of the farmer's districts, newest first.</summary>
        IEnumerable<object> UserNotifications(int profile, bool validNowcastsOnly, DateTime after)
        {
            var districts = DistrictsOf(profile); var now = DateTime.Now;
            var nowcasts = data.Nowcasts.Where(n => districts.Contains(n.DistrictID) && Issued(n.HoursAgo) <= now
                    && (!validNowcastsOnly || Issued(n.HoursAgo).AddHours(n.ValidHours) > now))
                .Select(n => (Id: n.NowcastID, Time: Issued(n.HoursAgo), Title: "Nowcast: " + L(DistrictOf(n.DistrictID).Name, "English"),
                    Text: L(n.Text, "English"), Color: "#FFA500", Valid: Issued(n.HoursAgo).AddHours(n.ValidHours)));
            var warnings = validNowcastsOnly ? Enumerable.Empty<(int Id, DateTime Time, string Title, string Text, string Color, DateTime Valid)>()
                : data.DistrictWarnings.Where(w => districts.Contains(w.DistrictID) && Issued(w.HoursAgo) <= now)
                    .Select(w => (Id: w.WarningID, Time: Issued(w.HoursAgo), Title: "Warning: " + L(DistrictOf(w.DistrictID).Name, "English"),
                        Text: L(w.Text, "English"), Color: w.ColorCode, Valid: Issued(w.HoursAgo).Date.AddDays(w.Day + 1)));
            return nowcasts.Concat(warnings).Where(x => x.Time > after).OrderByDescending(x => x.Time).Select(x => new
            {
                NotificationId = (long)x.Id, NotificationTitle = x.Title, NotificationMessage = x.Text, UserProfileId = profile, ColorCode = x.Color, Flag = false,
                CreatedDate = x.Time.ToString("dd-MM-yyyy HH:mm"), UpdatedDate = x.Time.ToString("dd-MM-yyyy HH:mm"),
                TimeOfIssueMessage = "Time of issue: " + x.Time.ToString("HH:mm"), IssueDate = x.Time.ToString("dd-MM-yyyy"),
                ValidUpToMessage = "Valid up to: " + x.Valid.ToString("dd-MM-yyyy HH:mm"),
            });
        }

        /// <summary>api/Notifications/GetNotificationDetails?userProfileId=: the farmer's notifications since the last clear.</summary>
        public object NotificationDetails(int profile)
        {
            var f = FarmerOf(profile);
            if (f == null) return Reply(false, "User not found.", new { data = new object[0] });
            return Reply(true, null, new { data = UserNotifications(profile, false, f.ClearedAt).ToList() });
        }

        /// <summary>api/Notifications/GetValidNowCastNowDetails?userProfileId=: the nowcasts still valid for the farmer's districts.</summary>
        public object ValidNowcasts(int profile)
        {
            if (FarmerOf(profile) == null) return Reply(false, "User not found.", new { data = new object[0] });
            return Reply(true, null, new { data = UserNotifications(profile, true, DateTime.MinValue).ToList() });
        }

        /// <summary>api/Notifications/ClearNotificationDetails?userProfileId=: clears the farmer's notifications.</summary>
        public object ClearNotifications(int profile)
        {
            lock (gate)
            {
                var f = FarmerOf(profile);
                if (f == null) return Reply(false, "User not found.");
                f.ClearedAt = DateTime.Now;
                return Reply(true, null, new { data = new { NewID = (long)profile } });
            }
        }

        // The token and clear calls answer in the ServiceResponse envelope the app's NotificationServices reads: data = {NewID}.

        /// <summary>api/Notifications/AddOrUpdateMobileTokens: keeps the device token of a farmer (one entry per token).</summary>
        public object SaveToken(JObject b)
        {
            int profile = I(b, "UserProfileId"); var token = Str(b, "Token");
            lock (gate)
            {
                if (FarmerOf(profile) == null) return Reply(false, "User not found.");
                var old = tokens.FirstOrDefault(t => t.Token == token);
                if (old != null) tokens.Remove(old);
                var t = new MobileToken(old?.Id ?? nextId++, profile, token);
                tokens.Add(t);
                return Reply(true, null, new { data = new { NewID = t.Id } });
            }
        }

        /// <summary>api/Notifications/DeleteMobileTokens: forgets a farmer's device token (at logout).</summary>
        public object DeleteToken(JObject b)
        {
            int profile = I(b, "UserProfileId"); var token = Str(b, "Token");
            lock (gate)
            {
                var t = tokens.FirstOrDefault(x => x.Token == token && x.ProfileID == profile);
                if (t == null) return Reply(false, "Token not found.");
                tokens.Remove(t);
                return Reply(true, null, new { data = new { NewID = t.Id } });
            }
        }
    }
}
