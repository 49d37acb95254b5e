using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace MECenterLib.Example
{
    /// <summary>
    /// Does the front end's part: hands a command JSON to Startup.Invoke, as Edge.js does, and
    /// prints the returned object as JSON by its public property names.
    /// </summary>
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var result = await new Startup().Invoke(args[0]);
            Console.WriteLine(JsonSerializer.Serialize(result));
        }
    }
}
