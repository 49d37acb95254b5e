/*
 * Handles log_view by passing the first parameter (a date, per the error text) and an optional
 * second one to MELogger.View. The returned string list becomes Result.
 */
using System.Collections.Generic;
using MECenterLib.Logger;
using MECenterLib.Model;

namespace MECenterLib.Operation
{
    public class LogReader:OperationManager
    {
        public override object Do(List<string> parameters,string data)
        {
            var response = new PortalResponse<string, object>();
            // With no parameters nothing is read and Ok is false.
            if (parameters == null || parameters.Count < 1)
            {
                response.Ok = false;
                response.ErrorMessage = @"You should at least indicate one date.";
                return response;
            }

            if (parameters.Count == 1)
            {
                response.Ok = true;
                
                // A lone date is paired with an empty string as the second argument.
                response.Result = MELogger.View(parameters[0], "");
                return response;
            }

            response.Ok = true;
            // Any parameters after the second are ignored.
            response.Result = MELogger.View(parameters[0], parameters[1]);
            return response;
        }
    }
}
