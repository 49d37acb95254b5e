using System.Collections.Generic;
using MECenterLib.Logger;
using MECenterLib.Model;

namespace MECenterLib.Operation
{
    /// <summary>
    /// Empty data writes nothing. With parameters both the first and second one are read, so a
    /// single parameter throws.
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
                MELogger.Log(parameters[0],parameters[1],data);
            }
            return new PortalResponse<object, object>{ Ok = true};
        }
    }
}
