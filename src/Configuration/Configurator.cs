/*
 * Reads and rewrites key = value lines in one config file, found by appending ConfigFile to the
 * parent of the current working directory. Both Edit overloads load every line, replace the whole
 * line whose text starts with the key followed by " =", and write the file back. View and Parse
 * read the same file the other way, into a key-to-value map. The batch Edit also logs one line per
 * changed key through MELogger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MECenterLib.Logger;
using MECenterLib.Model;

namespace MECenterLib.Configuration
{
    public class Configurator
    {
        public const string ConfigFile = "/server/service_conf.toml";

        public bool Edit(string name, string value)
        {
            var filePath = $"{Directory.GetParent(Environment.CurrentDirectory)}{ConfigFile}";
            var lines = new List<string>(File.ReadAllLines(filePath));
            // Only the first matching line is changed, and the key must begin the line with a
            // single space before '='. A line like port=1 is not matched here, even though View
            // reads it as port.
            var lineNumber = lines.FindIndex(line => line.StartsWith(name + " ="));
            // Nothing is written when the key is missing, so the file stays unchanged.
            if (lineNumber == -1) return false;
            lines[lineNumber] = $"{name} = \"{value}\"";
            File.WriteAllLines(filePath, lines);
            return true;
        }

        public bool Edit(Dictionary<string, string> entries)
        {
            var filePath = $"{Directory.GetParent(Environment.CurrentDirectory)}{ConfigFile}";
            var lines = new List<string>(File.ReadAllLines(filePath));
            var modifications = new List<string>();
            foreach (var property in entries)
                {
                    var lineNumber = lines.FindIndex(line => line.StartsWith(property.Key + " ="));
                    // A missing key returns before the write, so earlier keys in the batch are not
                    // saved either.
                    if (lineNumber == -1) return false;
                     lines[lineNumber] = $"{property.Key} = \"{property.Value}\"";
                     modifications.Add($"[{property.Key}] has been recently modified to {property.Value}");
                   }
            File.WriteAllLines(filePath, lines);
            // Runs only after a successful write, and adds one log line per entry.
            MELogger.Log(typeof(Configurator).FullName, LogLevel.Info, modifications);
            return true;
        }

        public Dictionary<string, string> View()
        {
            var filePath = $"{Directory.GetParent(Environment.CurrentDirectory)}{ConfigFile}";
            var entries = new Dictionary<string, string>();
            using (var reader = new StreamReader(filePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Lines that Parse rejects, such as section headers or lines with no '=', are
                    // skipped.
                    var entry = Parse(line);
                    if (entry != null)
                        entries.Add(entry.Item1, entry.Item2);
                }
            }

            return entries;
        }

        private static Tuple<string, string> Parse(string line)
        {
            var tokens = line?.Split('=');
            // Requires exactly one '=' in the line, so a value that contains '=' makes the whole
            // line be skipped.
            if (tokens == null || tokens.Length != 2) return null;
            var key = tokens[0].Trim();
            // A quoted value is taken from between its quotes: key = "abc" gives abc; others whole.
            var value = tokens[1].Trim();
            value = value.Contains('"') ? value.Split('"')[1] : value;
            return new Tuple<string, string>(key, value);
        }
    }
}
