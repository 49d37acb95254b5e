/*
 * Handles service_version by reading the file product version of each known executable, located
 * under the parent of the current directory. Result holds two comma-joined strings, names first
 * and versions second, in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MECenterLib.Model;
using MECenterLib.Service;

namespace MECenterLib.Operation
{
    public class ServiceVersionChecker : OperationManager
    {
        public override object Do(List<string> parameters,string data)
        {
            var paths = new Dictionary<string, string>
            {
                {
                    @"Meshexpert-Server",
                    Directory.GetParent(Environment.CurrentDirectory) + @"/server/MeshExpert-Server.exe"
                },
                {
                    @"Meshexpert-Mongo",
                    Directory.GetParent(Environment.CurrentDirectory) + @"/services/mongo/mongod.exe"
                }
            };
            // Only GetVersionInfo is used from this controller.
            var controller = new ServiceController();
            var response = new PortalResponse<string, object>();
            try
            {
                var list = new List<string>();
                if (parameters == null || parameters.Count < 1)
                {
                    list.Add(string.Join(@",", paths.Keys));
                    list.Add(string.Join(@",", paths.Values.Select(p => controller.GetVersionInfo(p)).ToList()));
                }
                else
                {
                    list.Add(string.Join(@",", parameters));
                    // Names must match the dictionary keys exactly, case included. An unknown name
                    // throws KeyNotFoundException, which the catch turns into Ok false with that
                    // message.
                    list.Add(string.Join(@",", parameters.Select(p => controller.GetVersionInfo(paths[p])).ToList()));
                }
                response.Ok = true;
                response.Result = list;
            }
            catch (Exception e)
            {
                response.Ok = false;
                response.ErrorMessage = e.Message;
            }

            return response;
        }
    }
}
