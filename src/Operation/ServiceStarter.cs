/*
 * Handles service_start through ServiceControllerII. Without parameters both known services are
 * started, and their recorded statuses are returned, or the names not "Running" are returned as
 * ErrorData. With parameters only the named services are started, and names that did not reach
 * Running are collected.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using MECenterLib.Model;
using MECenterLib.Service;
using MECenterLib.Utils;

namespace MECenterLib.Operation
{
    public class ServiceStarter : OperationManager
    {
        public override object Do(List<string> parameters, string data)
        {
            var controller = new ServiceControllerII();
            var response = new PortalResponse<MeshExpertService, string>();
            if (parameters == null || parameters.Count <= 0)
            {
                var success = controller.OperatesOnAll(ServiceOperation.Start);
                response.Ok = success;
                if (success)
                {
                    // Holds the status names written by OperatesOnAll, such as "Running", for both
                    // services.
                    response.Result = controller.GetServiceList();
                }
                else
                {
                    response.ErrorMessage = "There are services fail to start";
                    response.ErrorData = controller.GetServiceList()
                        .Where(s => !ServiceControllerStatus.Running.ToString().Equals(s.Status))
                        .Select(s => s.Name)
                        .ToList();
                }

                return response;
            }

            bool allStarted = true;
            List<string> servicesFailToStart = new List<string>();
            // Every listed name is attempted, so one failure does not skip the rest; duplicates
            // are started and reported twice.
            parameters.ForEach(name =>
            {
                if (controller.OperatesOn(name, ServiceOperation.Start).Item1)
                {
                    return;
                }
                allStarted = false;
                servicesFailToStart.Add(name);
            });
            response.Ok = allStarted;
            if (allStarted)
            {
                // No Result is filled for named starts; Ok alone signals success.
                return response;
            }

            response.ErrorMessage = "There are services fail to start";
            response.ErrorData = servicesFailToStart;

            return response;
        }
    }
}
