/*
 * Drives two named Windows services by writing nssm commands to a hidden cmd.exe process and
 * judging the result from the last output line. OperatesOn runs the requested operation, then a
 * status query, and maps the answer to a boolean. OperatesOnAll does this for both services and
 * records a simplified status in the shared _services list that GetServices and GetServiceList
 * return. The class also reads file product versions and, from the registry, a service's
 * executable path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MECenterLib.Logger;
using MECenterLib.Model;

namespace MECenterLib.Service
{
    public class ServiceController
    {
        /// <summary>
        /// Fixed list of the two services, with empty statuses at first. OperatesOnAll overwrites
        /// them, but once "Not installed" is set it stays.
        /// </summary>
        private readonly List<MeshExpertService> _services;
        /// <summary>
        /// Used only by Install. Paths are built from the parent of the current working directory,
        /// so they depend on where the process was started.
        /// </summary>
        private readonly Dictionary<string, string> _servicePathMapping;

        public ServiceController()
        {
            _services = new List<MeshExpertService>
            {
                new MeshExpertService(@"Meshexpert-Mongo", "", ""),
                new MeshExpertService(@"Meshexpert-Server", "", "")
            };
            _servicePathMapping = new Dictionary<string, string>
            {
                {
                    @"Meshexpert-Mongo",
                    Directory.GetParent(Environment.CurrentDirectory) + @"/services/mongo/mongod.exe"
                },
                {
                    @"Meshexpert-Server",
                    Directory.GetParent(Environment.CurrentDirectory) + @"/server/MeshExpert-Server.exe"
                }
            };
        }

        /// <summary>
        /// Redirected input lets the command line be written to the shell, and redirected output
        /// and error let GetResult read the answer. No console window is shown.
        /// </summary>
        private static Process CreateProcess()
        {
            return new Process
            {
                StartInfo =
                {
                    FileName = @"cmd.exe",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
        }

        /// <summary>
        /// Every command except Install ends with "&amp;exit" so the shell quits after running it;
        /// RunCommand adds the quoted path and "&amp;exit" for Install. An operation not listed
        /// gives null.
        /// </summary>
        private static string GetCommand(string serviceName, ServiceOperation op)
        {
            switch (op)
            {
                case ServiceOperation.Start:
                    return "nssm start " + serviceName + "&exit";
                case ServiceOperation.Stop:
                    return "nssm stop " + serviceName + "&exit";
                case ServiceOperation.Restart:
                    return "nssm restart " + serviceName + "&exit";
                case ServiceOperation.Status:
                    return "nssm status " + serviceName + "&exit";
                case ServiceOperation.Install:
                    return "nssm install " + serviceName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the last non-empty line of standard output. The inner loop stops at a blank
        /// line, and the outer loop resumes reading until the stream ends. For output ending
        /// "SERVICE_RUNNING" followed by blank lines, the result is "SERVICE_RUNNING". Any text on
        /// standard error replaces that result.
        /// </summary>
        private static string GetResult(Process process)
        {
            string lastLine = null;
            while (!process.StandardOutput.EndOfStream)
            {
                var line = process.StandardOutput.ReadLine();
                while (!string.IsNullOrEmpty(line))
                {
                    lastLine = line;
                    line = process.StandardOutput.ReadLine();
                }
            }

            // Read only after standard output has ended, which happens once the shell has exited.
            var errorWhenRunning = process.StandardError.ReadToEnd();

            if (!string.IsNullOrEmpty(errorWhenRunning))
            {
                MELogger.Log(typeof(ServiceController).FullName, LogLevel.Error,
                    "An error occurred while executing the command: " + errorWhenRunning);
                return errorWhenRunning;
            }

            MELogger.Log(typeof(ServiceController).FullName, LogLevel.Info,
                "Executed result of the command: " + lastLine);

            return lastLine;
        }

        /// <summary>
        /// Allows only letters, digits, underscore, dot and hyphen, so a name cannot carry
        /// characters such as &amp;, | or quotes into the cmd line.
        /// </summary>
        private static bool IsSafeServiceName(string name)
        {
            return name != null && Regex.IsMatch(name, @"^[A-Za-z0-9_.\-]+$");
        }

        /// <summary>
        /// A rejected name returns null without starting a process, and OperatesOn then treats it
        /// as not installed.
        /// </summary>
        private string RunCommand(string name, ServiceOperation command)
        {
            if (!IsSafeServiceName(name))
            {
                MELogger.Log(typeof(ServiceController).FullName, LogLevel.Error,
                    "Invalid service name: " + name);
                return null;
            }

            using (var process = CreateProcess())
            {
                process.Start();
                string commandLine;
                // For Install the mapped executable path is appended, for example nssm install
                // Meshexpert-Mongo "<parent>/services/mongo/mongod.exe"&exit. A name missing from
                // the map throws KeyNotFoundException.
                if (command == ServiceOperation.Install)
                {
                    commandLine = GetCommand(name, command) + " \"" + _servicePathMapping[name] + "\"&exit";
                }
                else
                {
                    commandLine = GetCommand(name, command);
                }

                MELogger.Log(typeof(ServiceController).FullName, LogLevel.Info,
                    "Attempt to run the following command: " + commandLine);
                
                
                process.StandardInput.WriteLine(commandLine);
                process.StandardInput.AutoFlush = true;
                
                // Output is drained before WaitForExit because GetResult reads until the shell
                // closes its streams.
                var result = GetResult(process);
                process.WaitForExit();
                return result;
            }
        }

        /// <summary>
        /// Runs a Status command on both services first, so the returned list holds fresh statuses.
        /// </summary>
        public List<MeshExpertService> GetServices()
        {
            OperatesOnAll(ServiceOperation.Status);
            return _services;
        }

        /// <summary>
        /// Returns the list as last updated, without running any command.
        /// </summary>
        public List<MeshExpertService> GetServiceList()
        {
            return _services;
        }

        /// <summary>
        /// Every operation except Status is followed by a separate status query, and that second
        /// answer decides the result; for Status the first answer is reused. An answer other than
        /// SERVICE_RUNNING or SERVICE_STOPPED marks the service "Not installed" and returns false.
        /// Such answers include null from a rejected name and an error text.
        /// </summary>
        public bool OperatesOn(string name, ServiceOperation operation)
        {
            var operationResult = RunCommand(name, operation);
            MELogger.Log(typeof(ServiceController).FullName, LogLevel.Info, operationResult);
            var statusResult = ServiceOperation.Status != operation
                ? RunCommand(name, ServiceOperation.Status)
                : operationResult;
            // Example: for Stop, a follow-up answer of SERVICE_STOPPED passes here and returns
            // true below, while SERVICE_PAUSED fails here and marks the service.
            if (!"SERVICE_RUNNING".Equals(statusResult) && !"SERVICE_STOPPED".Equals(statusResult))
            {
                ModifyByName(name, "Not installed");
                return false;
            }
            switch (operation)
            {
                case ServiceOperation.Status:
                    return "SERVICE_RUNNING".Equals(operationResult);
                case ServiceOperation.Start:
                    return "SERVICE_RUNNING".Equals(statusResult);
                case ServiceOperation.Stop:
                    return "SERVICE_STOPPED".Equals(statusResult);
                case ServiceOperation.Restart:
                    // Restart counts as successful only if the service is running afterwards.
                    return "SERVICE_RUNNING".Equals(statusResult);
                case ServiceOperation.Install:
                    // The status check above has found the service installed.
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The boolean result is reduced to "Running" or "Stopped"; for Stop, success means
        /// "Stopped".
        /// </summary>
        public bool OperatesOnAll(ServiceOperation operation)
        {
            var success = true;
            // Both services are processed even after one fails.
            _services.ForEach(service =>
            {
                var result = OperatesOn(service.Name, operation);
                if (result)
                {
                    Modify(service, operation == ServiceOperation.Stop ? "Stopped" : "Running");
                }
                else
                {
                    // A failure records the opposite status, so a failed Start writes "Stopped"
                    // whatever the query said. A service already marked "Not installed" keeps that
                    // text, because Modify skips it.
                    Modify(service, operation == ServiceOperation.Stop ? "Running" : "Stopped");
                    success = false;
                }
            });
            return success;
        }

        /// <summary>
        /// Leaves the status unchanged once it is "Not installed"; every other status can be
        /// overwritten.
        /// </summary>
        private static void Modify(MeshExpertService service, string status)
        {
            if (!"Not installed".Equals(service?.Status))
            {
                service.Status = status;
            }
        }

        /// <summary>
        /// Updates each entry whose name matches exactly, case included; an unknown name changes
        /// nothing.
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


        
        /// <summary>
        /// The path must name an existing file, otherwise FileVersionInfo.GetVersionInfo throws
        /// FileNotFoundException.
        /// </summary>
        public string GetVersionInfo(string path)
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(path);
            return GetProductVersion(versionInfo);
        }

        private static string GetProductVersion(FileVersionInfo versionInfo)
        {
            return string.Join(".", new List<int>
            {
                versionInfo.ProductMajorPart,
                versionInfo.ProductMinorPart,
                versionInfo.ProductBuildPart,
                versionInfo.ProductPrivatePart
            });
        }

        public string GetLatestVersion()
        {
            return "2.0.0";
        }
        
        /// <summary>
        /// Compares the local file version with the string from GetVersionInfoFromServer by exact
        /// text. The tuple holds the match flag, then the local version, then the server version.
        /// </summary>
        public Tuple<bool, string, string> Check(string localPath,string name)
        {
            var localFileVersion = GetVersionInfo(localPath);
            var serverVersion = GetVersionInfoFromServer(name);
            return new Tuple<bool, string,string>(serverVersion.Equals(localFileVersion)
                ,localFileVersion,serverVersion);
        }

        public string GetVersionInfoFromServer(string name)
        {
            return "1.0.0";
        }

        /// <summary>
        /// Exposes the private GetServicePath for callers outside the class.
        /// </summary>
        public string TestGetExePath(string name)
        {
            return GetServicePath(name);
        }
        
        /// <summary>
        /// Takes the exe path from the service's ImagePath registry value. A quoted path is taken
        /// from between its quotes; an unquoted one with arguments is cut at the first space, so an
        /// unquoted path containing spaces is cut short.
        /// </summary>
        private string GetServicePath(string name)
        {
            var registryPath = @"SYSTEM\CurrentControlSet\Services\" + name;
            string imagePath;
            using (var registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(registryPath))
            {
                // A missing service key leaves imagePath null, which is reported below as not
                // installed.
                imagePath = registryKey?.GetValue("ImagePath").ToString();
            }

            if (imagePath == null)
            {
                throw new Exception("The service is not installed.");
            }
            
            Console.WriteLine(imagePath);
            // Environment variables such as %SystemRoot% are expanded before the path is split.
            var extPath = ExpandEnvironmentVariables(imagePath);
            var arr = extPath.Split(' ');
            // Example: "\"C:\\Program Files\\svc.exe\" -k" yields C:\Program Files\svc.exe, and
            // "C:\\svc.exe -k" yields C:\svc.exe. A single unquoted word is kept as it is.
            var extExePath = extPath.StartsWith("\"") ? extPath.Split('"')[1]
                : arr.Length > 1 ? arr[0].Replace("\"", "") : extPath;

            // The check is case-sensitive, so any path not ending in lowercase ".exe" gets it
            // appended; for example C:\svc\mongod becomes C:\svc\mongod.exe.
            if (!extExePath.EndsWith(".exe"))
            {
                return extExePath + ".exe";
            }

            return extExePath;
        }

        private string ExpandEnvironmentVariables(string path)
        {
            return Environment.ExpandEnvironmentVariables(path);
        }
    }
}
