namespace PRIDALOR.Models
{
    /// <summary>
    /// One user of the login reply. RoleId must be 1 for a farmer; TypeOfRole holds the
    /// user-profile id as text, which every later call sends back.
    /// </summary>
    public class ObjUserList
    {
        public int UserId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LogInId { get; set; }
        public string LogInPassword { get; set; }
        public int RoleId { get; set; }
        public string RoleType { get; set; }
        public string TypeOfRole { get; set; }
        public string ImagePath { get; set; }
        public int StateID { get; set; }
        public int DistrictID { get; set; }
        public int BlockID { get; set; }
        public int AsdID { get; set; }
        public int VillageID { get; set; }
        public string StateName { get; set; }
        public string DistrictName { get; set; }
        public string BlockName { get; set; }
        public string AsdName { get; set; }
        public string VillageName { get; set; }
        public string PanchayatName { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public int LanguageID { get; set; }
        public string LanguageName { get; set; }
    }
}
