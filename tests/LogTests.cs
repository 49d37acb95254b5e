/*
 * Checks the log commands: writing lines with an optional module and level, viewing one day's file
 * whole or filtered by level, and the errors for a missing date or an unknown command. Writes and
 * views share the file named after today's date.
 */
using System;
using MECenterLib.Model;
using Xunit;

namespace MECenterLib.Tests
{
    public class LogTests : CommandTest
    {
        [Fact]
        public void WrittenLinesAreViewedAllOrByLevel()
        {
            // The log file is named by the short date, with '-' for '/'.
            var date = DateTime.Now.ToShortDateString().Replace('/', '-');

            // The parameters are module, then level. The second write omits both, and its line is
            // expected to show Default and Info.
            Invoke<object>("log", "write", new[] {"Front", "Warn"}, "disk low");
            Invoke<object>("log", "write", data: "started");
            // Data with a newline gets the timestamp, module and level prefix on its first line
            // only; the rest comes back as a bare line.
            var module = Invoke<PortalResponse<object, object>>("log", "write", new[] {"Front"}, "two\nlines");
            var all = Invoke<PortalResponse<string, object>>("log", "view", new[] {date});
            // Filtering by Warn yields only the warning line, not the bare continuation line.
            var warnings = Invoke<PortalResponse<string, object>>("log", "view", new[] {date, "Warn"});

            Assert.True(module.Ok);
            Assert.True(all.Ok);
            // EndsWith skips the leading timestamp, which changes on each run; two spaces separate
            // the level from the text.
            Assert.Collection(all.Result,
                line => Assert.EndsWith(" [Front] Warn  disk low", line),
                line => Assert.EndsWith(" [Default] Info  started", line),
                line => Assert.EndsWith(" [Front] Info  two", line),
                line => Assert.Equal("lines", line));
            Assert.EndsWith(" [Front] Warn  disk low", Assert.Single(warnings.Result));
        }

        [Fact]
        public void ViewWithoutDateFails()
        {
            var response = Invoke<PortalResponse<string, object>>("log", "view");

            Assert.False(response.Ok);
            Assert.Equal("You should at least indicate one date.", response.ErrorMessage);
        }

        [Fact]
        public void UnknownCommandIsInvalid()
        {
            var response = Invoke<PortalResponse<object, object>>("log", "erase");

            Assert.False(response.Ok);
            Assert.Equal("Invalid command", response.ErrorMessage);
        }
    }
}
