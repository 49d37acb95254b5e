using System.Collections.Generic;
using MECenterLib.Logger;
using MECenterLib.Model;
using MECenterLib.Service;
using MECenterLib.Utils;

namespace MECenterLib.Operation
{
    /// <summary>
    /// Without parameters it installs all services. With names it installs each one, and failed
    /// names go into ErrorData.
    /// </summary>
    public class ServiceInstaller : OperationManager
    {
        public override object Do(List<string> parameters,string data)
        {
            // Uses the nssm-based ServiceController, not ServiceControllerII, which the start,
            // stop and restart handlers use.
            var controller = new ServiceController();

            if (parameters == null || parameters.Count == 0)
            {
                // Returns the bare boolean from OperatesOnAll here, not a PortalResponse.
                return controller.OperatesOnAll(ServiceOperation.Install);
            }

            var success = true;
            List<string> servicesFailToInstall = new List<string>();
            // Each name is tried even after an earlier failure, so ErrorData lists every failed
            // name in parameter order. A repeated name is tried and listed again.
            parameters.ForEach(name =>
            {
                if (controller.OperatesOn(name, ServiceOperation.Install))
                {
                    return;
                }

                success = false;
                servicesFailToInstall.Add(name);
            });
            
            // Result stays empty in both outcomes; only Ok and, on failure, the error fields carry
            // information.
            var response = new PortalResponse<object, string> {Ok = success};
            if (success)
            {
                return response;
            }

            response.ErrorMessage = "Some services fail to install";
            response.ErrorData = servicesFailToInstall;
            
            MELogger.Log(typeof(ServiceInstaller).FullName,LogLevel.Info, response.Ok + "=> " + response.Result);
            return response;
        }
    }
}
