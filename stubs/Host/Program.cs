// Stand-in for the front host program: it does the host's part and no more. It fills the plug-in
// context with a log on standard output and a terminal and restaurant from its arguments, creates
// the plug-in, waits for a line or the end of standard input, then disposes it. It checks no
// licence: that is the real host's and its licence server's.
using System;
using Resto.Front.Api;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new HostOperations(args);

            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
        }
    }

    public class ConsoleLog : ILog
    {
        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Warn(string message)
        {
            Write("WARN", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        public void Error(string message, Exception exception)
        {
            Write("ERROR", message + Environment.NewLine + exception);
        }

        private static void Write(string level, string message)
        {
            Console.WriteLine("{0,-5} {1}", level, message);
        }
    }

    /// <summary>
    /// Arguments: terminal name, then restaurant name and department code. Without the last two the
    /// host has no restaurant, as a host that is not set up.
    /// </summary>
    public class HostOperations : IOperationService
    {
        private readonly Terminal _terminal;
        private readonly Restaurant _restaurant;

        public HostOperations(string[] args)
        {
            _terminal = new Terminal { Id = Guid.NewGuid(), Name = args[0] };
            if (args.Length >= 3)
            {
                _restaurant = new Restaurant { Name = args[1], DepartmentCode = args[2] };
            }
        }

        public Terminal GetHostTerminal()
        {
            return _terminal;
        }

        public Restaurant GetHostRestaurant()
        {
            return _restaurant;
        }
    }
}
