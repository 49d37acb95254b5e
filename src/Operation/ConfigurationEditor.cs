/*
 * Handles configuration_edit by reading the data string as a flat JSON object of property names to
 * values. It passes that dictionary to Configurator.Edit and uses the boolean result as Ok.
 */
using System.Collections.Generic;
using MECenterLib.Configuration;
using MECenterLib.Model;
using MECenterLib.Utils;

namespace MECenterLib.Operation
{
    public class ConfigurationEditor : OperationManager
    {
        public override object Do(List<string> parameters, string data)
        {
            var configurator = new Configurator();
            var response = new PortalResponse<object, object>();
            // Null or empty data edits nothing and still reports success.
            if (string.IsNullOrEmpty(data))
            {
                response.Ok = true;
                return response;
            }
            // With the simple dictionary format, {"key":"value"} is read directly instead of as an
            // array of Key/Value pairs.
            var serviceConfigProperties
                = JsonUtil.Deserialize<Dictionary<string,string>>(data,true);
            response.Ok = configurator.Edit(serviceConfigProperties);

            return response;
        }
    }
}
