// Stand-in for the view-session library, which no registry serves: it only keeps whether the
// plug-in's view session is open.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        private static bool IsOpen { get; set; }

        public static void Initialize()
        {
            IsOpen = true;
        }

        public static void Shutdown()
        {
            IsOpen = false;
        }
    }
}
