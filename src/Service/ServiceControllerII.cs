/*
 * Controls the same two named Windows services through System.ServiceProcess.ServiceController,
 * polling each one after a start, stop or custom restart command. OperatesOn returns a tuple of
 * success and the status name it ends with. OperatesOnAll runs it for both services, writes those
 * names into the shared _services list, and returns false if either fails.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using MECenterLib.Model;

namespace MECenterLib.Service
{
    public class ServiceControllerII
    {
        private readonly List<MeshExpertService> _services;
        /// <summary>
        /// Custom control code that the service itself must handle; Windows reserves codes 128 to
        /// 255 for such custom commands.
        /// </summary>
        private enum SimpleServiceCustomCommands
        {
            RestartWorker = 128
        }

        public ServiceControllerII()
        {
            _services = new List<MeshExpertService>
            {
                new MeshExpertService(@"Meshexpert-Mongo", "", ""),
                new MeshExpertService(@"Meshexpert-Server", "", "")
            };
        }

        public List<MeshExpertService> GetServices()
        {
            // Queries both services, so the returned list holds their current status names.
            OperatesOnAll(ServiceOperation.Status);
            return _services;
        }

        public List<MeshExpertService> GetServiceList()
        {
            // Returns the statuses as last recorded, without querying the services.
            return _services;
        }

        /// <summary>
        /// Stores the real status name, such as "StartPending", unlike ServiceController, which
        /// stores only Running or Stopped.
        /// </summary>
        public bool OperatesOnAll(ServiceOperation operation)
        {
            var success = true;
            _services.ForEach(service =>
            {
                var result = OperatesOn(service.Name, operation);
                // The status is written before success is checked, so the list shows the last
                // state seen even when an operation fails.
                Modify(service, result.Item2);
                if (!result.Item1)
                {
                    success = false;
                }
            });
            return success;
        }

        public Tuple<bool, string> OperatesOn(string name, ServiceOperation operation)
        {
            // Reading Status for a service that does not exist throws InvalidOperationException,
            // which reaches the caller. The using declaration disposes the controller when the
            // method returns.
            using var sc = GetServiceController(name);
            switch (operation)
            {
                case ServiceOperation.Start:
                    if (sc.Status != ServiceControllerStatus.Running)
                    {
                        sc.Start();
                        // Polls at most four times, 500 ms apart, so it gives up after about 2
                        // seconds; the status read last decides success.
                        int count = 0;
                        while (sc.Status != ServiceControllerStatus.Running)
                        {
                            Thread.Sleep(500);
                            sc.Refresh();
                            if (++count > 3)
                            {
                                break;
                            }
                        }
                        return new Tuple<bool, string>(sc.Status == ServiceControllerStatus.Running,
                            sc.Status.ToString());
                    }

                    // A service that is already running counts as started, and no command is sent.
                    return new Tuple<bool, string>(true, sc.Status.ToString());
                case ServiceOperation.Stop:
                    if (sc.Status != ServiceControllerStatus.Stopped)
                    {
                        sc.Stop();
                        int count = 0;
                        while (sc.Status != ServiceControllerStatus.Stopped)
                        {
                            Thread.Sleep(500);
                            sc.Refresh();
                            if (++count > 3)
                            {
                                break;
                            }
                        }

                        return new Tuple<bool, string>(sc.Status == ServiceControllerStatus.Stopped,
                            sc.Status.ToString());
                    }

                    // A service that is already stopped counts as stopped, and no command is sent.
                    return new Tuple<bool, string>(true, sc.Status.ToString());
                case ServiceOperation.Restart:
                    // Sends custom command 128 to the service; success is judged only by it being
                    // Running after the wait.
                    sc.ExecuteCommand((int) SimpleServiceCustomCommands.RestartWorker);
                    int counter = 0;
                    while (sc.Status != ServiceControllerStatus.Running)
                    {
                        Thread.Sleep(500);
                        sc.Refresh();
                        if (++counter > 3)
                        {
                            break;
                        }
                    }
                    return new Tuple<bool, string>(sc.Status == ServiceControllerStatus.Running, sc.Status.ToString());
                case ServiceOperation.Status:
                    // Status and Install only report whether the service is running; neither
                    // changes the service.
                    return new Tuple<bool, string>(sc.Status == ServiceControllerStatus.Running, sc.Status.ToString());
                case ServiceOperation.Install:
                    return new Tuple<bool, string>(sc.Status == ServiceControllerStatus.Running, sc.Status.ToString());
            }

            // Reached only for an operation value the switch does not handle.
            return new Tuple<bool, string>(false, sc.Status.ToString());
        }

        private static System.ServiceProcess.ServiceController GetServiceController(string serviceName)
        {
            // Always targets the local machine by name.
            return new System.ServiceProcess.ServiceController(serviceName, Environment.MachineName);
        }

        private static void Modify(MeshExpertService service, string status)
        {
            if (!"Not installed".Equals(service.Status))
            {
                service.Status = status;
            }
        }

        /// <summary>
        /// Matches names exactly; an unknown name changes nothing.
        /// </summary>
        private void ModifyByName(string name, string status)
        {
            foreach (var service in _services)
            {
                if (name.Equals(service.Name))
                {
                    Modify(service, status);
                }
            }
        }
    }
}
