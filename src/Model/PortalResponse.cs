/*
 * Generic JSON envelope returned by the handlers. Ok flags success and Result carries T1 items,
 * while ErrorMessage and ErrorData with T2 items describe a failure.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MECenterLib.Model
{
    [DataContract]
    public class PortalResponse<T1,T2>
    {
        [DataMember(Name = "ok")]
        public bool Ok { get; set; }

        [DataMember(Name = "result")]
        public List<T1> Result { get; set; }

        [DataMember(Name = "error_message")]
        public string ErrorMessage { get; set; }

        [DataMember(Name = "error_data")]
        public List<T2> ErrorData { get; set; }

        public PortalResponse()
        {
            // Both lists start empty, so a handler can return the response without setting them.
            Result = new List<T1>();
            ErrorData = new List<T2>();
        }
    }
}
