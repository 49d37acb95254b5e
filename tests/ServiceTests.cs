using System.Linq;
using MECenterLib.Model;
using Xunit;

namespace MECenterLib.Tests
{
    public class ServiceTests : CommandTest
    {
        private static PortalResponse<MeshExpertService, string> Run(string name, params string[] services) =>
            Invoke<PortalResponse<MeshExpertService, string>>("service", name, services.Length > 0 ? services : null);

        [Fact]
        public void StartAllStartsBothServices()
        {
            SetStatus(Mongo, "Stopped");
            SetStatus(Server, "Stopped");

            var response = Run("start");

            Assert.True(response.Ok);
            Assert.All(response.Result, s => Assert.Equal("Running", s.Status));
            Assert.Equal("Running", StatusOf(Mongo));
            Assert.Equal("Running", StatusOf(Server));
        }

        [Fact]
        public void StartNamedStartsOnlyThatService()
        {
            SetStatus(Mongo, "Stopped");
            SetStatus(Server, "Stopped");

            Assert.True(Run("start", Mongo).Ok);
            Assert.Equal("Running", StatusOf(Mongo));
            Assert.Equal("Stopped", StatusOf(Server));
        }

        [Fact]
        public void StopAllStopsBothServices()
        {
            SetStatus(Mongo, "Running");
            SetStatus(Server, "Running");

            var response = Run("stop");

            Assert.True(response.Ok);
            Assert.All(response.Result, s => Assert.Equal("Stopped", s.Status));
            Assert.Equal("Stopped", StatusOf(Mongo));
            Assert.Equal("Stopped", StatusOf(Server));
        }

        [Fact]
        public void StopNamedStopsOnlyThatService()
        {
            SetStatus(Mongo, "Running");
            SetStatus(Server, "Running");

            Assert.True(Run("stop", Server).Ok);
            Assert.Equal("Running", StatusOf(Mongo));
            Assert.Equal("Stopped", StatusOf(Server));
        }

        [Theory]
        [InlineData("start")]
        [InlineData("stop")]
        [InlineData("restart")]
        public void OperationOnServiceNotInstalledFails(string name)
        {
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
            Assert.Equal(2, response.Result.Count);
        }

        [Fact]
        public void RestartNamedRestartsAndDoesNotStart()
        {
            SetStatus(Mongo, "Stopped");
            SetStatus(Server, "Running");

            Assert.True(Run("restart", Server).Ok);
            var response = Run("restart", Mongo);

            Assert.False(response.Ok);
            Assert.Equal("There are services fail to restart", response.ErrorMessage);
            Assert.Equal(new[] {Mongo}, response.ErrorData);
            Assert.Equal("Stopped", StatusOf(Mongo));
        }
    }
}
