using System.Collections.Generic;
using MECenterLib.Logger;
using MECenterLib.Model;

namespace MECenterLib.Operation
{
    /// <summary>
    /// Empty data writes nothing. The parameters give the module and then the level, which is Info
    /// when only the module is given.
    /// </summary>
    public class LogWriter: OperationManager
    {
        public override object Do(List<string> parameters,string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return new PortalResponse<object, object>{ Ok = true};
            }
            if (parameters == null || parameters.Count < 1)
            {
                MELogger.Log("Default", LogLevel.Info, data);
            }
            else
            {
                MELogger.Log(parameters[0], parameters.Count > 1 ? parameters[1] : nameof(LogLevel.Info), data);
            }
            return new PortalResponse<object, object>{ Ok = true};
        }
    }
}
