namespace PRIDALOR.Models
{
    /// <summary>
    /// One notification of the notifications reply.
    /// </summary>
    public class ObjNotificationsDetails
    {
        public int Id { get; set; }
        public int NotificationsID { get; set; }
        public string Title { get; set; }
        public string CompleteMessage { get; set; }
        public int StateID { get; set; }
        public int DistrictID { get; set; }
        public int BlockID { get; set; }
        public int CropID { get; set; }
        public string Type { get; set; }
        public string State { get; set; }
        public string BriefText { get; set; }
        public bool MobileApplication { get; set; }
        public string RefreshDateTime { get; set; }
        public bool SMSAlert { get; set; }
        public string CreatedDate { get; set; }
        public int Createdby { get; set; }
        public int Updatedby { get; set; }
        public byte[] ImageBytes { get; set; }
        public string LanguageType { get; set; }
    }

    /// <summary>
    /// One nowcast of a district. The newest comes first, and its RefreshDateTime is sent back on
    /// the next call.
    /// </summary>
    public class ObjDistrictwiseNowcast
    {
        public string State_District { get; set; }
        public string NotifyType { get; set; }
        public string Date { get; set; }
        public string WarningsDetails { get; set; }
        public string TOI { get; set; }
        public string VUpTo { get; set; }
        public string RefreshDateTime { get; set; }
    }

    /// <summary>
    /// One warning of a district (NotifyType "Warnings"). The newest comes first, and its
    /// RefreshDateTime is sent back on the next call.
    /// </summary>
    public class ObjDistrictWarnings
    {
        public string District { get; set; }
        public string NotifyType { get; set; }
        public string Date { get; set; }
        public string Day { get; set; }
        public string Warning { get; set; }
        public string RefreshDateTime { get; set; }
    }
}
