/*
 * Describes one location entry: state and city names, a cloud image and colour code, a
 * current-location flag, and state, district, block and Asd IDs along with their Temp
 * counterparts.
 */
using SQLite;

namespace PRIDALOR.Models
{
    public partial class LocationsModel
    {
        #region -- Public Properties --

        public string StateName { get; set; }
        public string CityName { get; set; }
        public string CloudImage { get; set; }
        public string ColorCode { get; set; }
        public bool IsCurrentLocation { get; set; }
        /// <summary>
        /// IDs here are long, while IBlockWiseDashboardModel holds them as int, so moving values
        /// into that model needs an explicit narrowing conversion.
        /// </summary>
        public long DistrictId { get; set; }
        public long StateID { get; set; }
        public long BlockId { get; set; }
        public long AsdID { get; set; }
        public long TempStateID { get; set; }
        public long TempDistrictID { get; set; }
        public long TempBlockID { get; set; }
        public long TempAsdID { get; set; }
        #endregion
    }
    
}
