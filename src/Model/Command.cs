/*
 * Data contract for one incoming JSON command. Startup joins On and Name with an underscore to
 * choose a handler, then passes it Parameters and Data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MECenterLib.Model
{
    [DataContract]
    public class Command
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "on")] 
        public string On { get; set; }

        [DataMember(Name = "parameters")] 
        public List<string> Parameters { get; set; }

        [DataMember(Name = "data")] 
        public string Data { get; set; }

        public Command()
        {
            Parameters = new List<string>();
        }
    }
}
