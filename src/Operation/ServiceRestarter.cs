/*
 * Handles service_restart through ServiceControllerII, judging success by the Running status. The
 * parameterless path reports failures by scanning the statuses recorded in the shared list. The
 * named path collects failing names as it goes.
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
    /// <summary>
    /// Without parameters every service is restarted, otherwise only the named ones; failed names
    /// go into ErrorData.
    /// </summary>
    public class ServiceRestarter : OperationManager
    {
        public override object Do(List<string> parameters,string data)
        {
            var controller = new ServiceControllerII();
            var response = new PortalResponse<MeshExpertService, string>();
            if (parameters == null || parameters.Count <= 0)
            {
                var success = controller.OperatesOnAll(ServiceOperation.Restart);
                response.Ok = success;
                if (success)
                {
                    // These are the status names OperatesOnAll recorded for both services while
                    // restarting them.
                    response.Result = controller.GetServiceList();
                }
                else
                {
                    response.ErrorMessage = "There are services fail to restart";
                    response.ErrorData = controller.GetServiceList()
                        .Where(s => !ServiceControllerStatus.Running.ToString().Equals(s.Status))
                        .Select(s => s.Name)
                        .ToList();
                }

                return response;
            }

            bool result = true;
            var servicesFailToRestart = new List<string>();
            // Each name is tried even after an earlier failure. An exception from the controller,
            // such as for an unknown service, leaves Do at once.
            parameters.ForEach(name =>
            {
                if (controller.OperatesOn(name, ServiceOperation.Restart).Item1)
                {
                    return;
                }

                result = false;
                servicesFailToRestart.Add(name);
            });
            response.Ok = result;
            if (result)
            {
                // All named restarts succeeding returns an empty Result with Ok true.
                return response;
            }

            response.ErrorMessage = "There are services fail to restart";
            response.ErrorData = servicesFailToRestart;
            
            return response;
        }
    }
}
