/*
 * Tests drive the plug-in's entry point through a recording log and a fake host on the shared host
 * context. Each test sets Operations, creates EntryPoint, disposes it, and checks the logged lines
 * in order. The third test checks the IikoSink Serilog sink on its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Serilog.Events;
using Xunit;

// The tests share the static PluginContext and Serilog's static logger.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class PluginTests
    {
        private readonly RecordingLog _log = new RecordingLog();

        public PluginTests()
        {
            // xUnit builds a new instance per test, so each test starts with an empty log on the
            // static context.
            PluginContext.Log = _log;
        }

        [Fact]
        public void StartThenStopWritesTheModuleAndStartLinesThenStopsInOrder()
        {
            PluginContext.Operations = new HostOperations(new Restaurant { Name = "Corner Cafe", DepartmentCode = "D-01" });

            var plugin = new EntryPoint();

            // Serilog renders string properties in quotes, hence "iiko-sailplay" and "Till 1"
            // quoted in the expected lines.
            Assert.Equal(new[]
            {
                "Info SailPlay runs for \"iiko-sailplay\", version:\"10.11.8\", env:\"dev\", terminal:\"Till 1\"",
                "Warn Start project:\"iiko-sailplay\", version:\"10.11.8\", env:\"dev\"",
            }, _log.Lines);

            plugin.Dispose();

            // Skip(2) passes over the start lines. Stop's line must come before the subscription's
            // release line, so the stack is popped after Main.Stop.
            Assert.Equal(new[]
            {
                "Info SailPlay stops",
                "Info SailPlay subscriptions released",
                "Info Plugin stopped.",
            }, _log.Lines.Skip(2));
        }

        [Fact]
        public void StartWithoutRestaurantLogsTheErrorAndStopStillRuns()
        {
            // With no restaurant, start must fail before Main.Run logs anything. Assert.Single
            // proves no other line was written.
            PluginContext.Operations = new HostOperations(null);

            var plugin = new EntryPoint();

            var error = Assert.Single(_log.Lines);
            Assert.StartsWith("Error ", error);
            Assert.IsType<NullReferenceException>(Assert.Single(_log.Exceptions));

            plugin.Dispose();

            Assert.Equal("Info Plugin stopped.", _log.Lines.Last());
        }

        [Fact]
        public void IikoSinkMapsLevelsAndRendersWithTheGivenProvider()
        {
            var exception = new InvalidOperationException("boom");
            // MinimumLevel.Verbose lets the verbose and debug events reach the sink.
            using (var logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.IikoSink(CultureInfo.GetCultureInfo("de-DE"))
                .CreateLogger())
            {
                // de-DE renders 1.5 as "1,5". The exception goes through the two-argument Error
                // overload.
                logger.Error(exception, "failed {Amount}", 1.5);
                logger.Error("error");
                logger.Information("info");
                logger.Verbose("verbose");
                logger.Debug("debug");
                logger.Warning("warning");
                logger.Fatal("fatal");
            }

            // Only Error and Information keep their own method. Verbose, Debug, Warning and Fatal
            // all arrive as Warn.
            Assert.Equal(new[]
            {
                "Error failed 1,5",
                "Error error",
                "Info info",
                "Warn verbose",
                "Warn debug",
                "Warn warning",
                "Warn fatal",
            }, _log.Lines);
            // Only the first event carries an exception, so Exceptions holds exactly one entry.
            Assert.Equal(new Exception[] { exception }, _log.Exceptions);
        }

        private class RecordingLog : ILog
        {
            public List<string> Lines { get; } = new List<string>();
            /// <summary>
            /// Filled only by the two-argument Error, so its entries need not line up with Lines.
            /// </summary>
            public List<Exception> Exceptions { get; } = new List<Exception>();

            public void Info(string message) => Lines.Add("Info " + message);

            public void Warn(string message) => Lines.Add("Warn " + message);

            public void Error(string message) => Lines.Add("Error " + message);

            public void Error(string message, Exception exception)
            {
                Lines.Add("Error " + message);
                Exceptions.Add(exception);
            }
        }

        private class HostOperations : IOperationService
        {
            private readonly Restaurant _restaurant;

            public HostOperations(Restaurant restaurant)
            {
                _restaurant = restaurant;
            }

            /// <summary>
            /// The terminal name is fixed at "Till 1", with a new Id on each call.
            /// </summary>
            public Terminal GetHostTerminal() => new Terminal { Id = Guid.NewGuid(), Name = "Till 1" };

            /// <summary>
            /// Returns the restaurant as given, null included.
            /// </summary>
            public Restaurant GetHostRestaurant() => _restaurant;
        }
    }
}
