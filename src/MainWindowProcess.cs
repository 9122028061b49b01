/*
 * Shuts down the running WPF application, callable directly or as a routed-event handler.
 */
using System.Windows;
using MicroTwit.Properties;

namespace MicroTwit
{
    internal class MainWindowProcess
    {
        internal void ApplicationShutodown(object sender, RoutedEventArgs e)
        {
            // Sender and event arguments are ignored.
            ApplicationShutodown();
        }

        internal void ApplicationShutodown()
        {
            Application.Current.Shutdown();
        }
    }
}
