/*
 * Checks start, stop, restart and status of the two services, setting each service's recorded
 * status first and reading it back afterwards. Run passes names only when some are given. A call
 * with no names therefore reaches the library with null parameters and acts on both services.
 */
using System.Linq;
using MECenterLib.Model;
using Xunit;

namespace MECenterLib.Tests
{
    public class ServiceTests : CommandTest
    {
        private static PortalResponse<MeshExpertService, string> Run(string name, params string[] services) =>
            Invoke<PortalResponse<MeshExpertService, string>>("service", name, services.Length > 0 ? services : null);

        [Theory]
        [InlineData("start", "Stopped", "Running")]
        [InlineData("stop", "Running", "Stopped")]
        public void AllServicesAreChanged(string name, string from, string to)
        {
            // Both services start in the from state, so a service left untouched fails the check
            // on its file as well as on the response.
            SetStatus(Mongo, from);
            SetStatus(Server, from);

            var response = Run(name);

            Assert.True(response.Ok);
            Assert.All(response.Result, s => Assert.Equal(to, s.Status));
            Assert.Equal(to, StatusOf(Mongo));
            Assert.Equal(to, StatusOf(Server));
        }

        [Theory]
        [InlineData("start", "Stopped", "Running")]
        [InlineData("stop", "Running", "Stopped")]
        public void OnlyTheNamedServiceIsChanged(string name, string from, string to)
        {
            SetStatus(Mongo, from);
            SetStatus(Server, from);

            // Naming Mongo alone must leave Server in its starting state.
            Assert.True(Run(name, Mongo).Ok);
            Assert.Equal(to, StatusOf(Mongo));
            Assert.Equal(from, StatusOf(Server));
        }

        [Theory]
        [InlineData("start")]
        [InlineData("stop")]
        [InlineData("restart")]
        public void OperationOnServiceNotInstalledFails(string name)
        {
            // Only Mongo's file exists, so Server counts as not installed; each operation on it
            // must fail with its name in the message.
            SetStatus(Mongo, "Running");

            var response = Invoke<PortalResponse<object, object>>("service", name, new[] {Server});

            Assert.False(response.Ok);
            Assert.Contains(Server, response.ErrorMessage);
        }

        [Fact]
        public void StatusIsOkOnlyWhenBothServicesRun()
        {
            SetStatus(Mongo, "Running");
            SetStatus(Server, "Running");
            // Status is Ok only while every service runs, and Result lists them Mongo first. Once
            // Server stops, ErrorData holds only the services not running, as name:status.
            var running = Run("status");
            SetStatus(Server, "Stopped");
            var stopped = Run("status");

            Assert.True(running.Ok);
            Assert.Equal(new[] {Mongo, Server}, running.Result.Select(s => s.Name));
            Assert.False(stopped.Ok);
            Assert.Equal(new[] {Server + ":Stopped"}, stopped.ErrorData);
        }

        [Fact]
        public void StatusOfServiceNotInstalledSaysSo()
        {
            SetStatus(Mongo, "Running");

            // With Server missing, status returns one fixed message naming both services instead
            // of listing statuses.
            var response = Run("status");

            Assert.False(response.Ok);
            Assert.Equal("Meshexpert-Server or Meshexpert-Mongo is not installed.", response.ErrorMessage);
        }

        [Fact]
        public void RestartAllSucceedsWhenBothRun()
        {
            SetStatus(Mongo, "Running");
            SetStatus(Server, "Running");

            var response = Run("restart");

            Assert.True(response.Ok);
            // Restarting all returns both services in Result.
            Assert.Equal(2, response.Result.Count);
        }

        [Fact]
        public void RestartNamedRestartsAndDoesNotStart()
        {
            SetStatus(Mongo, "Stopped");
            SetStatus(Server, "Running");

            Assert.True(Run("restart", Server).Ok);
            // Restart does not start a stopped service: Mongo stays Stopped, the response fails
            // with a fixed message, and ErrorData names Mongo alone.
            var response = Run("restart", Mongo);

            Assert.False(response.Ok);
            Assert.Equal("There are services fail to restart", response.ErrorMessage);
            Assert.Equal(new[] {Mongo}, response.ErrorData);
            Assert.Equal("Stopped", StatusOf(Mongo));
        }
    }
}
