/*
 * Handles service_stop through ServiceControllerII. Without parameters it stops both known
 * services and returns their recorded statuses on success. On failure it lists the names whose
 * status text is not "Stopped". With parameters it stops each named service in turn and lists
 * those that did not reach Stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using MECenterLib.Logger;
using MECenterLib.Model;
using MECenterLib.Service;

namespace MECenterLib.Operation
{
    public class ServiceKiller : OperationManager
    {
        public override object Do(List<string> parameters,string data)
        {
            var controller = new ServiceControllerII();
            var response = new PortalResponse<MeshExpertService, string>();
            if (parameters == null || parameters.Count <= 0)
            {
                var success = controller.OperatesOnAll(ServiceOperation.Stop);
                response.Ok = success;
                if (success)
                {
                    // GetServiceList returns the statuses that OperatesOnAll just wrote, without
                    // querying the services again.
                    response.Result = controller.GetServiceList();
                }
                else
                {
                    response.ErrorMessage = "There are services fail to stop";
                    response.ErrorData = controller.GetServiceList()
                        .Where(s => !ServiceControllerStatus.Stopped.ToString().Equals(s.Status))
                        .Select(s => s.Name)
                        .ToList();
                }

                return response;
            }

            bool allStopped = true;
            var servicesFailToStop = new List<string>();
            // Item1 is whether the service ended Stopped. A name the controller cannot open throws
            // out of Do, and Startup turns that into a failed response.
            parameters.ForEach(name =>
            {
                if (controller.OperatesOn(name, ServiceOperation.Stop).Item1)
                {
                    return;
                }

                allStopped = false;
                servicesFailToStop.Add(name);
            });
            response.Ok = allStopped;
            if (allStopped)
            {
                // When every named service stops, Result stays empty.
                return response;
            }

            response.ErrorMessage = "There are services fail to stop";
            response.ErrorData = servicesFailToStop;
            
            MELogger.Log("ServiceKiller",LogLevel.Info, response.Ok + "=> " + response.Result);

            return response;
        }
    }
}
