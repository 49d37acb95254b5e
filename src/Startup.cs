/*
 * Entry point that takes a JSON command string and deserializes it into Command. The "On_Name" key
 * then selects a handler through OperationManager, and that handler's response is returned. Any
 * exception in that path, including an unknown command, is logged with its stack trace and
 * returned as a failed response.
 */
using System;
using System.Threading.Tasks;
using MECenterLib.Logger;
using MECenterLib.Model;
using MECenterLib.Operation;
using MECenterLib.Utils;

namespace MECenterLib
{
    public class Startup
    {
        public async Task<object> Invoke(object input)
        {
            // This cast sits outside the try, so a non-string input throws InvalidCastException to
            // the caller instead of becoming a response.
            var json = (string) input;
            try
            {
                var command = JsonUtil.Deserialize<Command>(json);
                // For example, On "service" and Name "start" give "service_start".
                var key = command.On + "_" + command.Name;
                var manager = new OperationManager();
                return manager.Get(key).Do(command.Parameters, command.Data);
            }
            catch (Exception e)
            {
                MELogger.Log(typeof(Startup).FullName, LogLevel.Error, e.Message);
                MELogger.Log(typeof(Startup).FullName, LogLevel.Error, e.StackTrace);

                return new PortalResponse<object, object> {Ok = false, ErrorMessage = e.Message};
            }
        }
    }
}
