using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace MicroTwit
{
    /// <summary>
    /// Hands Properties.Resources to XAML through the "Resources" ObjectDataProvider in App.xaml,
    /// and switches the culture that Properties.Resources reads.
    /// </summary>
    public class CultureResources
    {
        public Properties.Resources GetResourceInstance()
        {
            return new Properties.Resources();
        }

        internal static void ChangeCulture(CultureInfo culture)
        {
            Properties.Resources.Culture = culture;
            // Bindings to the provider read their texts again, now in the new culture.
            (Application.Current?.TryFindResource("Resources") as ObjectDataProvider)?.Refresh();
        }
    }
}
