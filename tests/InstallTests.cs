/*
 * Checks service installation and the NSSM-based controller, reading results back from the
 * SCM_STATE_DIR files that CommandTest sets up for each test. A service with no state file is not
 * installed, so a FileNotFoundException from StatusOf shows that install left that service out.
 */
using System.IO;
using MECenterLib.Model;
using MECenterLib.Service;
using Xunit;

namespace MECenterLib.Tests
{
    /// <summary>
    /// service_install, and the NSSM controller it runs on, through the cmd.exe and NSSM stand-ins.
    /// </summary>
    public class InstallTests : CommandTest
    {
        [Fact]
        public void InstallAllInstallsBothServicesStopped()
        {
            // Installing all returns a bare bool, not a response. The status that follows lists
            // each service in ErrorData as name:status, Mongo first.
            var installed = Invoke<bool>("service", "install");
            var status = Invoke<PortalResponse<MeshExpertService, string>>("service", "status");

            Assert.True(installed);
            Assert.Equal(new[] {Mongo + ":Stopped", Server + ":Stopped"}, status.ErrorData);
        }

        [Fact]
        public void StopAllThroughNssmRecordsStopped()
        {
            SetStatus(Mongo, "Running");
            SetStatus(Server, "Running");
            // This is MECenterLib.Service.ServiceController, not the System.ServiceProcess one;
            // stopping all must leave every listed service Stopped.
            var controller = new ServiceController();

            Assert.True(controller.OperatesOnAll(ServiceOperation.Stop));
            Assert.All(controller.GetServiceList(), s => Assert.Equal("Stopped", s.Status));
        }

        [Fact]
        public void InstallNamedInstallsOnlyThatService()
        {
            var response = Invoke<PortalResponse<object, string>>("service", "install", new[] {Server});

            Assert.True(response.Ok);
            Assert.Equal("Stopped", StatusOf(Server));
            Assert.Throws<FileNotFoundException>(() => StatusOf(Mongo));
        }

        [Fact]
        public void InstallOfUnsafeNameFails()
        {
            // To cmd.exe the ampersand separates commands; install must refuse this name and echo
            // it back in ErrorData.
            var response = Invoke<PortalResponse<object, string>>("service", "install", new[] {"a&b"});

            Assert.False(response.Ok);
            Assert.Equal(new[] {"a&b"}, response.ErrorData);
        }
    }
}
