/*
 * A generic response envelope: the success flag and object-typed messages sit beside a data
 * property of whatever type Data is.
 */
namespace PRIDALOR.Models
{
    public class ServiceResponse<Data>
    {
        public bool IsSuccessful { get; set; }
        public object SuccessMessage { get; set; }
        public object ErrorMessage { get; set; }
        public Data data { get; set; }
    }
}
