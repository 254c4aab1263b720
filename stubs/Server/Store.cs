// Stands in for the app's web API (APIConstants' addresses): the data it serves and keeps. Places, crops,
// advisories, weather, nowcasts and warnings come from data.json (dates relative to the day the server runs);
// farmers, their places, favourites, feedback, mobile tokens and cleared notifications are kept in memory.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PridalorServer
{
    public class Named { public Dictionary<string, string> Name = new(); public double Lat, Lon; }
    public class State : Named { public int StateID; }
    public class District : Named { public int DistrictID, StateID; }
    public class Block : Named { public int BlockID, DistrictID; }
    public class Asd : Named { public int AsdID, DistrictID; }
    public class Gender : Named { public int GenderID; }
    public class CropCategory : Named { public int CategoryID; }
    public class Crop : Named { public int CropID, CategoryID; public string Variety = "", Image = ""; }
    public class Attachment { public int CAAID, CropAdvisoryID; public string Type, File; }
    public class Language { public int LanguageID; public string Name; }
    public class Advisory
    {
        public int CropAdvisoryID, CropID, DistrictID, BlockID, AsdID, DaysAgo, ValidDays;
        public string YouTubeLink = "";
        public Dictionary<string, Dictionary<string, string>> Text = new();
    }
    public class WeatherPlace { public int DistrictID, BlockID, AsdID; public double[][] Rows = Array.Empty<double[]>(); }
    public class WeatherAlert { public int DistrictID, BlockID, AsdID, Day; public string ColorCode; public Dictionary<string, string> Message = new(); }
    public class Nowcast { public int NowcastID, DistrictID; public double HoursAgo, ValidHours; public Dictionary<string, string> Text = new(); }
    public class DistrictWarning { public int WarningID, DistrictID, Day; public double HoursAgo; public string ColorCode; public Dictionary<string, string> Text = new(); }

    public class Data
    {
        public string RegionalLanguage = "Telugu";
        public List<Language> Languages = new();
        public List<State> States = new();
        public List<District> Districts = new();
        public List<Block> Blocks = new();
        public List<Asd> Asds = new();
        public List<Gender> Genders = new();
        public List<CropCategory> CropCategories = new();
        public List<Crop> Crops = new();
        public List<Advisory> Advisories = new();
        public List<Attachment> Attachments = new();
        public Dictionary<string, string[]> CloudTexts = new();
        public string[] WeatherColumns = Array.Empty<string>();
        public List<WeatherPlace> Weather = new();
        public List<WeatherAlert> WeatherAlerts = new();
        public List<Nowcast> Nowcasts = new();
        public List<DistrictWarning> DistrictWarnings = new();
    }

    public class Farmer
    {
        public int ProfileID, UserId, GenderID, LanguageID, StateID, DistrictID, BlockID, AsdID;
        public string Mobile, FirstName, VillageName, PanchayatName, Latitude, Longitude;
        public DateTime ClearedAt = DateTime.MinValue;
    }
    public record Place(int UALID, int ProfileID, int StateID, int DistrictID, int BlockID, int AsdID);
    public record Favourite(int CAFLID, int ProfileID, int CropAdvisoryID);
    public record Feedback(int FeedbackID, int ProfileID, int CropAdvisoryID, int Rating, string Q1, string Q2, string Comments);
    public record MobileToken(long Id, int ProfileID, string Token);

    /// <summary>The server's data and the replies computed from it; one instance per running server.</summary>
    public partial class Store
    {
        readonly Data data;
        // Whole seconds, as the RefreshDateTime stamps the app sends back are.
        readonly DateTime started = WholeSeconds(DateTime.Now);
        static DateTime WholeSeconds(DateTime t) => t.AddTicks(-(t.Ticks % TimeSpan.TicksPerSecond));
        readonly object gate = new();
        readonly List<Farmer> farmers = new();
        readonly List<Place> places = new();
        readonly List<Favourite> favourites = new();
        readonly List<Feedback> feedback = new();
        readonly List<MobileToken> tokens = new();
        int nextId = 1;

        readonly string baseUrl;

        /// <summary>The data of data.json; baseUrl ("http://127.0.0.1:port/") makes the media file addresses.</summary>
        public Store(string json, string baseUrl) { data = JsonConvert.DeserializeObject<Data>(json); this.baseUrl = baseUrl; }

        public static Store FromEmbeddedData(string baseUrl)
        {
            using var s = typeof(Store).Assembly.GetManifestResourceStream("data.json");
            using var r = new StreamReader(s);
            return new Store(r.ReadToEnd(), baseUrl);
        }

        /// <summary>A media file shipped in files/ (advisory images and audio), or null.</summary>
        public static byte[] File(string name)
        {
            using var s = typeof(Store).Assembly.GetManifestResourceStream("files/" + name);
            if (s == null) return null;
            using var m = new MemoryStream();
            s.CopyTo(m);
            return m.ToArray();
        }

        string FileUrl(string name) => string.IsNullOrEmpty(name) ? "" : baseUrl + "files/" + name;

        static DateTime Today => DateTime.Today;
        static string Lang(JObject b) { var l = Str(b, "LanguageType"); return string.IsNullOrEmpty(l) ? "English" : l; }
        static string L(Dictionary<string, string> names, string lang) =>
            names.TryGetValue(lang, out var v) && !string.IsNullOrEmpty(v) ? v : names.GetValueOrDefault("English", "");
        static bool IsAsdState(int stateId) => stateId == 28 || stateId == 36;

        /// <summary>Reads an int sent as a JSON number or as a numeric string (the app sends ids both ways).</summary>
        public static int I(JObject b, string key)
        {
            var t = b?.GetValue(key, StringComparison.OrdinalIgnoreCase);
            if (t == null || t.Type == JTokenType.Null) return 0;
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return (int)(double)t;
            return int.TryParse(t.ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
        }
        static string Str(JObject b, string key) => b?.GetValue(key, StringComparison.OrdinalIgnoreCase)?.ToString() ?? "";
        static double? D(JObject b, string key) =>
            double.TryParse(Str(b, key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : null;
        static DateTime Date(string s, DateTime fallback) =>
            DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : fallback;

        State StateOf(int id) => data.States.FirstOrDefault(s => s.StateID == id);
        District DistrictOf(int id) => data.Districts.FirstOrDefault(d => d.DistrictID == id);
        Block BlockOf(int id) => data.Blocks.FirstOrDefault(x => x.BlockID == id);
        Asd AsdOf(int id) => data.Asds.FirstOrDefault(x => x.AsdID == id);
        string NameOf(Named n, string lang) => n == null ? "" : L(n.Name, lang);
        Farmer FarmerOf(int profileId) { lock (gate) return farmers.FirstOrDefault(f => f.ProfileID == profileId); }

        /// <summary>The place a request names: StateID (or the district's state), DistrictID and BlockID or AsdID.</summary>
        Place PlaceOf(JObject b)
        {
            int district = I(b, "DistrictID"), state = I(b, "StateID");
            if (state == 0) state = DistrictOf(district)?.StateID ?? 0;
            return new Place(0, 0, state, district, I(b, "BlockID"), I(b, "AsdID"));
        }

        /// <summary>The saved places of a farmer (the app sends the profile id as Id, UserID or UserProfileID).</summary>
        List<Place> PlacesOf(int profileId) { lock (gate) return places.Where(p => p.ProfileID == profileId).ToList(); }

        /// <summary>The district and block/ASD nearest to a position, when one lies within a degree of it.</summary>
        Place NearestPlace(double lat, double lon)
        {
            static double Dist(Named n, double la, double lo) => Math.Sqrt((n.Lat - la) * (n.Lat - la) + (n.Lon - lo) * (n.Lon - lo));
            var district = data.Districts.OrderBy(d => Dist(d, lat, lon)).FirstOrDefault();
            if (district == null || Dist(district, lat, lon) > 1.0) return null;
            if (IsAsdState(district.StateID))
            {
                var asd = data.Asds.Where(a => a.DistrictID == district.DistrictID).OrderBy(a => Dist(a, lat, lon)).FirstOrDefault();
                return new Place(0, 0, district.StateID, district.DistrictID, 0, asd?.AsdID ?? 0);
            }
            var block = data.Blocks.Where(x => x.DistrictID == district.DistrictID).OrderBy(x => Dist(x, lat, lon)).FirstOrDefault();
            return new Place(0, 0, district.StateID, district.DistrictID, block?.BlockID ?? 0, 0);
        }

        static JObject Reply(bool ok, string error = null, object extra = null)
        {
            var o = new JObject { ["IsSuccessful"] = ok, ["SuccessMessage"] = ok ? "Success" : "", ["ErrorMessage"] = error ?? "" };
            if (extra != null) o.Merge(JObject.FromObject(extra));
            return o;
        }
    }
}
