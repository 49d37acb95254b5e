/*
 * Writes log lines to one file per day under logs in the current directory, reads them back with
 * an optional level filter, and deletes old files. All Log overloads build a line of the form
 * "time-date [module] LEVEL  message" and hand it to WriteTo. The file name uses the short date
 * with '/' replaced by '-', so View needs its date argument in that same form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MECenterLib.Model;

namespace MECenterLib.Logger
{
    public class MELogger
    {
        private const string LogPrefix = "log";
        private const string DataPrefix = "data";

        public string View() => LogPrefix;

        public static List<string> View(string date, string logLevel)
        {
            var logs = new List<string>();
            var filePath = $"{Environment.CurrentDirectory}/logs/log_{date}.log";
            // If no log file exists for that date, StreamReader throws FileNotFoundException.
            using (var reader = new StreamReader(filePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Token 2 is the level only while the timestamp and module contain no spaces. A
                    // line with fewer tokens, such as a message's second line, has no level.
                    var tokens = line.Split(' ');
                    // A null or empty level returns every line unfiltered.
                    if (string.IsNullOrEmpty(logLevel))
                    {
                        logs.Add(line);
                    }
                     else if (tokens.Length > 2 && tokens[2].Equals(logLevel))
                        {
                            logs.Add(line);
                        }
                }
            }

            return logs;
        }

        public Dictionary<string, string> ViewWithDictionary() => new Dictionary<string, string>();

        public static void Log(string module, LogLevel level, List<string> messages) =>
            messages.ForEach(msg => Log(module, level, msg));

        public static void Log(string module, LogLevel level, string message) =>
            WriteTo(
                $"{GetFormattedDateTime()} [{module}] {Enum.GetName(typeof(LogLevel), level)}  {message}");

        public static void Log(string module, string level, string message) =>
            WriteTo(
                $"{GetFormattedDateTime()} [{module}] {level}  {message}");

        private static string GetFormattedDateTime() =>
            DateTime.Now.ToLongTimeString().Replace(' ', '-') + "-" +
            DateTime.Now.ToShortDateString().Replace('/', '-');

        private static void WriteTo(string log)
        {
            var date = DateTime.Now.ToShortDateString().Replace('/', '-');
            Directory.CreateDirectory(Environment.CurrentDirectory + "/logs");
            // This relative path resolves against the current directory, which is where the folder
            // was just created.
            using (var w = File.AppendText($"logs/log_{date}.log"))
            {
                w.WriteLine(log);
            }
        }

        public bool CollectInfo() => true;

        public static bool DeleteLogs(int days)
        {
            try
            {
                var files = Directory.GetFiles($"{Environment.CurrentDirectory}/logs");
                foreach (var file in files)
                {
                    var fileInfo = new FileInfo(file);
                    // With days = 0, every file created before this moment is deleted.
                    if (fileInfo.CreationTime < DateTime.Now.AddDays(-days))
                        fileInfo.Delete();
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                return false;
            }

            return true;
        }

        public bool DeleteLogs(List<string> logs) => true;
    }
}
