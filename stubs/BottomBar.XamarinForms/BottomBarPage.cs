// Stand-in for BottomBar.XamarinForms: a bottom tab bar page, here a plain TabbedPage with the
// appearance settings the app sets.
using Xamarin.Forms;

namespace BottomBar.XamarinForms
{
    public class BottomBarPage : TabbedPage
    {
        public enum BarThemeTypes { Light, DarkWithAlpha, DarkWithoutAlpha }

        public bool FixedMode { get; set; }
        public BarThemeTypes BarTheme { get; set; }
    }
}
