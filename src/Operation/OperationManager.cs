/*
 * Base class for the command handlers and also the registry that builds them. Get maps a key such
 * as "service_start" to a handler type and creates a new instance. That handler's Do override then
 * runs with the command's parameters and data. Each Get call makes a separate handler, so commands
 * share no handler state.
 */
using System;
using System.Collections.Generic;
using MECenterLib.Logger;
using MECenterLib.Model;

namespace MECenterLib.Operation
{
    public class OperationManager
    {
        /// <summary>
        /// Keys are "on_name" strings as built by Startup. Each value must be an OperationManager
        /// subclass with a public parameterless constructor, or the cast below fails.
        /// </summary>
        private readonly Dictionary<string, Type> _operations;

        public OperationManager()
        {
            _operations = new Dictionary<string, Type>
            {
                {"service_status", typeof(ServiceStatusChecker)},
                {"service_start", typeof(ServiceStarter)},
                {"service_stop", typeof(ServiceKiller)},
                {"service_restart", typeof(ServiceRestarter)},
                {"service_version", typeof(ServiceVersionChecker)},
                {"service_install", typeof(ServiceInstaller)},
                {"log_write", typeof(LogWriter)},
                {"log_view", typeof(LogReader)},
                {"configuration_edit", typeof(ConfigurationEditor)}
            };
        }

        public OperationManager Get(string key)
        {
            try
            {
                // An unregistered key throws KeyNotFoundException here, and the catch below
                // handles it.
                return (OperationManager) Activator.CreateInstance(_operations[key]);
            }
            catch (Exception e)
            {
                MELogger.Log(typeof(OperationManager).FullName,LogLevel.Error, @"Invalid command: cannot find the relative operation handler => " + e.Message);
                // Callers see only "Invalid command"; the underlying message goes to the log.
                throw new Exception(@"Invalid command");
            }
        }


        /// <summary>
        /// The base version returns null; each registered handler overrides it.
        /// </summary>
        public virtual object Do(List<string> parameters,string data)
        {
            return null;
        }
    }
}
