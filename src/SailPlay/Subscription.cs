using System;
using Serilog;

namespace Plugin.SailPlay
{
    /// <summary>
    /// What Main.Run pushes onto EntryPoint's stack; EntryPoint's Dispose pops and releases it.
    /// </summary>
    internal sealed class Subscription : IDisposable
    {
        public void Dispose()
        {
            Log.Information("SailPlay subscriptions released");
        }
    }
}
