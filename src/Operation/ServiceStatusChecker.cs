/*
 * Handles service_status by having ServiceControllerII query both known services, and Check
 * compares each status text with "Running". When all are running the services themselves become
 * Result. Otherwise ErrorData carries the "name:status" strings that Check collected in
 * _servicesNotRunning. Exceptions become failed responses, and one specific HResult gets a
 * not-installed message.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using MECenterLib.Logger;
using MECenterLib.Model;
using MECenterLib.Service;

namespace MECenterLib.Operation
{
    public class ServiceStatusChecker : OperationManager
    {
        /// <summary>
        /// Filled only by Check. Get builds a new checker for each command, so the list starts
        /// empty each time.
        /// </summary>
        private readonly List<string> _servicesNotRunning;

        public ServiceStatusChecker()
        {
            _servicesNotRunning = new List<string>();
        }

        public override object Do(List<string> parameters,string data)
        {
            try
            {
                var controller = new ServiceControllerII();
                var result = controller.GetServices();
                // Logs the first service's status at Warn level; ServiceControllerII always
                // returns its fixed two entries, so index 0 exists.
                MELogger.Log(typeof(ServiceStatusChecker).FullName, LogLevel.Warn, result[0].Status);
                var isWorking = Check(result);

                var response = new PortalResponse<MeshExpertService, string> {Ok = isWorking};
                if (isWorking)
                {
                    response.Result = result;
                }
                else
                {
                    response.ErrorMessage = @"MeshExpert-Server is not working properly.";
                    response.ErrorData = _servicesNotRunning;
                    MELogger.Log(typeof(ServiceStatusChecker).FullName,LogLevel.Warn,"The following services are not working properly: [" + string.Join(",",_servicesNotRunning) + "]");
                }

                return response;
            }
            catch (Exception e)
            {
                // This particular HResult is reported as the services not being installed; any
                // other exception passes its own message through.
                if ((-2146233079) == e.HResult)
                {
                    return new PortalResponse<MeshExpertService, string>
                    {
                        Ok = false,
                        ErrorMessage = @"Meshexpert-Server or Meshexpert-Mongo is not installed."
                    };
                }

                return new PortalResponse<MeshExpertService, string>
                {
                    Ok = false,
                    ErrorMessage = e.Message
                };
            }
        }

        private bool Check(IEnumerable<MeshExpertService> result)
        {
            var isWorking = true;
            
            // Keeps looping after a failure so every non-running service is recorded, not just the
            // first.
            foreach (var r in result)
            {
                // Status holds ServiceControllerStatus names, so only "Running" passes; for
                // example, Mongo at "Stopped" adds "Meshexpert-Mongo:Stopped".
                if (!ServiceControllerStatus.Running.ToString().Equals(r.Status))
                {
                    isWorking = false;
                    _servicesNotRunning.Add(r.Name + ":" + r.Status);
                }
            }

            return isWorking;
        }
    }
}
