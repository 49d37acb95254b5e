/*
 * Checks configuration editing and viewing, and the version lookup, against the files that
 * CommandTest copies into each test's temporary install. Each test sends a command through Invoke,
 * or calls Configurator directly, then reads server/service_conf.toml back or inspects the
 * response's Ok, Result and ErrorMessage.
 */
using System.IO;
using MECenterLib.Configuration;
using MECenterLib.Model;
using Xunit;

namespace MECenterLib.Tests
{
    /// <summary>
    /// configuration_edit, the configuration it reads, and service_version, on the copy of the
    /// stand-in install.
    /// </summary>
    public class InstallFileTests : CommandTest
    {
        [Fact]
        public void EditRewritesTheLineOfAKnownKey()
        {
            // The data member is itself a JSON object of key to new value; only the port line
            // should change, and the host line must still be there afterwards.
            var response = Invoke<PortalResponse<object, object>>("configuration", "edit", data: "{\"port\":\"9090\"}");

            var lines = File.ReadAllLines(InstallPath("server/service_conf.toml"));
            Assert.True(response.Ok);
            Assert.Contains("port = \"9090\"", lines);
            Assert.Contains("host = \"localhost\"", lines);
        }

        /// <summary>
        /// A known key sent with an unknown one is refused as a whole, so even the port line is not
        /// written; empty data succeeds with nothing to write. Either way the file must match the
        /// snapshot byte for byte.
        /// </summary>
        [Theory]
        [InlineData("{\"port\":\"9090\",\"no_such_key\":\"1\"}", false)]
        [InlineData("", true)]
        public void UnknownKeyOrEmptyDataSavesNothing(string data, bool ok)
        {
            var before = File.ReadAllText(InstallPath("server/service_conf.toml"));

            var response = Invoke<PortalResponse<object, object>>("configuration", "edit", data: data);

            Assert.Equal(ok, response.Ok);
            Assert.Equal(before, File.ReadAllText(InstallPath("server/service_conf.toml")));
        }

        [Fact]
        public void ViewReadsQuotedAndUnquotedValues()
        {
            // The appended line has no quotes, while the expected port value comes back without
            // any, so View is checked on both forms.
            File.AppendAllText(InstallPath("server/service_conf.toml"), "workers = 4\n");

            var settings = new Configurator().View();

            Assert.Equal("8080", settings["port"]);
            Assert.Equal("4", settings["workers"]);
        }

        [Fact]
        public void VersionReadsAllOrNamedPrograms()
        {
            var all = Invoke<PortalResponse<string, object>>("service", "version");
            var named = Invoke<PortalResponse<string, object>>("service", "version", new[] {Mongo});

            Assert.True(all.Ok);
            // With no names, Result holds two strings: the comma-joined names, then the versions
            // joined in the same order. With one name, it holds that name and its version.
            Assert.Equal(new[] {"Meshexpert-Server,Meshexpert-Mongo", "2.1.0.0,4.4.6.0"}, all.Result);
            Assert.Equal(new[] {Mongo, "4.4.6.0"}, named.Result);
        }

        [Fact]
        public void VersionOfUnknownNameFails()
        {
            // Any name other than the two services fails, and the message must name it.
            var response = Invoke<PortalResponse<string, object>>("service", "version", new[] {"Meshexpert-Web"});

            Assert.False(response.Ok);
            Assert.Contains("Meshexpert-Web", response.ErrorMessage);
        }
    }
}
