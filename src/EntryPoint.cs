/*
 * Starts and stops the plugin for the iiko Front host. The constructor configures Serilog first,
 * then initializes the SailPlay context and view session. It then runs the main logic, which
 * receives the shared subscription stack. Any startup failure goes to the iiko log and is not
 * rethrown. Dispose undoes startup in reverse: it stops the main logic, disposes the
 * subscriptions, shuts down the view session and flushes Serilog. Each teardown step catches its
 * own exceptions, so one failure does not skip the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Events;
using Sentry.Serilog;
using static Plugin.Consts;

namespace Plugin
{
    [PluginLicenseModuleId(PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// A stack, so subscriptions are disposed last-in first-out, in reverse of the order they
        /// were added during Run.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            try
            {
                // The static Log.Logger is set before anything else, so log calls in the later
                // steps reach the configured sinks instead of Serilog's silent default logger.
                InitializeComponents();
                ViewSession.Initialize();
                SailPlay.Main.Run(subscriptions, ProjectName, ReleaseType, ReleaseVersion);
                // Logged at Warning so it passes Sentry's MinimumEventLevel and is sent as an
                // event; IikoSink writes it as Warn.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    ProjectName, ReleaseVersion, ReleaseType);
            }
            catch (Exception e)
            {
                // Uses the host log directly, because the failure may have happened before Serilog
                // was configured.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", ProjectName)
                .Enrich.WithProperty("SourceName", SourceName)
                .Enrich.WithProperty("ReleaseVersion", ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 100;
                    options.Environment = ReleaseType;
                    options.Release = ReleaseVersion;
                    // Information and above are kept as breadcrumbs attached to later events; only
                    // Warning and above are sent as events.
                    options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    options.MinimumEventLevel = LogEventLevel.Warning;
                    options.DefaultTags.Add("ProjectName", ProjectName);
                    options.DefaultTags.Add("SourceName", SourceName);
                    options.DefaultTags.Add("ReleaseVersion", ReleaseVersion);
                    options.DefaultTags.Add("ReleaseType", ReleaseType);

                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        /// <summary>
        /// Runs inside the Sentry options callback, so the host terminal and restaurant must
        /// already be readable from PluginContext while the logger is being built.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions options)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            options.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            options.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant.Name);
            options.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            try
            {
                // InvalidComObjectException is ignored without logging; any other exception is
                // logged and teardown continues.
                SailPlay.Main.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Pops until the stack is empty; a failing Dispose is logged and the loop moves on to
            // the next subscription.
            while (subscriptions.Any())
            {
                try
                {
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes pending Serilog events, including Sentry's, as the last step; afterwards
            // Log.Logger no longer writes to these sinks, so the final message goes to the host
            // log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }

        #endregion
    }
}
