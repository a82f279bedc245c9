/*
 * Logs the plug-in's start with the host terminal's name and hands the caller a Subscription to
 * dispose later; Stop only logs.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            // Needs PluginContext.Initialize to have run first, or Operations is null here.
            var terminal = PluginContext.Operations.GetHostTerminal();
            Log.Information(
                "SailPlay runs for {ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}, terminal:{TerminalName}",
                projectName, releaseVersion, releaseType, terminal.Name);
            subscriptions.Push(new Subscription());
        }

        public static void Stop()
        {
            Log.Information("SailPlay stops");
        }
    }
}
