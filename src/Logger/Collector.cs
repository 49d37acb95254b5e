/*
 * Collect returns the origin text followed by " new entry"; Encode does nothing.
 */
using System.Text;

namespace MECenterLib.Logger
{
    public class Collector
    {
        public string Collect(string origin) => new StringBuilder(origin)
            .Append(" new entry")
            .ToString();

        public void Encode(string data)
        {
        }
    }
}
