// Stand-in for System.ServiceProcess.ServiceController, the client of the Windows Service Control
// Manager, which Linux lacks. It holds only the members MECenterLib calls. The services live in the
// folder named by SCM_STATE_DIR (default /tmp/scm): one file per installed service, named after it,
// holding its status word, "Running" or "Stopped". No file: the service is not installed. The NSSM
// stand-in (stubs/bin/nssm) keeps the same folder.
using System.IO;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        Running = 4
    }

    public class ServiceController : ComponentModel.Component
    {
        private readonly string _name;

        public ServiceController(string name, string machineName)
        {
            _name = name;
        }

        private string StateFile =>
            Path.Combine(Environment.GetEnvironmentVariable("SCM_STATE_DIR") ?? "/tmp/scm", _name);

        /// <summary>
        /// Read from the state file on every call; throws InvalidOperationException, as the real
        /// controller does, when the service is not installed.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (!File.Exists(StateFile))
                {
                    throw new InvalidOperationException($"Service {_name} was not found on computer '.'.");
                }

                return Enum.Parse<ServiceControllerStatus>(File.ReadAllText(StateFile).Trim());
            }
        }

        public void Start() => SetStatus(ServiceControllerStatus.Running);

        public void Stop() => SetStatus(ServiceControllerStatus.Stopped);

        /// <summary>
        /// Status is always read afresh, so there is nothing to refresh.
        /// </summary>
        public void Refresh()
        {
        }

        /// <summary>
        /// A stand-in service has no worker to act on the command: it stays as it is. As the real
        /// manager does, it refuses a custom command outside 128 to 255.
        /// </summary>
        public void ExecuteCommand(int command)
        {
            _ = Status;
            if (command < 128 || command > 255)
            {
                throw new InvalidOperationException($"Cannot control {_name} service on computer '.'.");
            }
        }

        private void SetStatus(ServiceControllerStatus status)
        {
            // Reading Status throws, as the real controller does, when the service is not installed.
            _ = Status;
            File.WriteAllText(StateFile, status.ToString());
        }
    }
}
