using System;
using System.IO;
using System.Text.Json;
using Xunit;

// Tests change the working directory and the environment, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MECenterLib.Tests
{
    /// <summary>
    /// Runs each test in a new temporary folder, as the front end would run the library inside a
    /// MeshExpert install: SCM_STATE_DIR is its scm/ folder, meshexpert/ is a copy of the stand-in
    /// install stubs/meshexpert/, and the working directory is its server/ folder. stubs/bin/, with
    /// the cmd.exe and NSSM stand-ins, goes first on PATH. The folder's name has a space, as
    /// Windows install folders often do.
    /// </summary>
    public abstract class CommandTest : IDisposable
    {
        protected const string Mongo = "Meshexpert-Mongo";
        protected const string Server = "Meshexpert-Server";

        private readonly string _oldDirectory = Environment.CurrentDirectory;
        private readonly string _root = Directory.CreateTempSubdirectory("mecenter ").FullName;

        protected CommandTest()
        {
            Directory.CreateDirectory(StateDirectory);
            Environment.SetEnvironmentVariable("SCM_STATE_DIR", StateDirectory);
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "MECenterLib.slnx")))
            {
                root = root.Parent;
            }

            var bin = Path.Combine(root.FullName, "stubs/bin");
            var path = Environment.GetEnvironmentVariable("PATH");
            if (!path.StartsWith(bin))
            {
                Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            }

            Directory.CreateDirectory(InstallPath("services/mongo"));
            Directory.CreateDirectory(InstallPath("server"));
            foreach (var file in new[] {"server/service_conf.toml", "server/MeshExpert-Server.exe", "services/mongo/mongod.exe"})
            {
                File.Copy(Path.Combine(root.FullName, "stubs/meshexpert", file), InstallPath(file));
            }

            Environment.CurrentDirectory = InstallPath("server");
        }

        private string StateDirectory => Path.Combine(_root, "scm");

        protected string InstallPath(string path) => Path.Combine(_root, "meshexpert", path);

        /// <summary>
        /// Sends the command as the front end does, a JSON string; absent members are null.
        /// </summary>
        protected static T Invoke<T>(string on, string name, string[] parameters = null, string data = null) =>
            (T) new Startup().Invoke(JsonSerializer.Serialize(new {on, name, parameters, data})).Result;

        protected void SetStatus(string service, string status) =>
            File.WriteAllText(Path.Combine(StateDirectory, service), status);

        protected string StatusOf(string service) =>
            File.ReadAllText(Path.Combine(StateDirectory, service)).Trim();

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
            Directory.Delete(_root, true);
        }
    }
}
