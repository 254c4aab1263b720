/*
 * The login response shape: a success flag, object-typed messages and a list of ObjUserList
 * entries.
 */
using System.Collections.Generic;

namespace PRIDALOR.Models
{
    public partial class UserLogindetailsModel
    {
        public bool IsSuccessful { get; set; }
        public object SuccessMessage { get; set; }
        public object ErrorMessage { get; set; }
        public List<ObjUserList> ObjUserList { get; set; }
    }
}
