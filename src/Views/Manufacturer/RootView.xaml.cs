/*
 * Bottom tab page for the manufacturer root, styling its bar in code before the XAML is loaded.
 */
using Xamarin.Forms;

namespace CastNet2App.Views.Manufacturer
{
    public partial class RootView : BottomBar.XamarinForms.BottomBarPage
    {
        /// <summary>
        /// Defaults to true; each change calls NavigationPage.SetHasNavigationBar on this page, so
        /// a bound view-model flag shows or hides the navigation bar.
        /// </summary>
        public static readonly BindableProperty ShowNavigationBarProperty = BindableProperty.Create("ShowNavigationBar", typeof(bool), typeof(RootView), true, BindingMode.OneWay, propertyChanged: (bindable, oldvalue, newvalue) => NavigationPage.SetHasNavigationBar(bindable, (bool)newvalue));
        public bool ShowNavigationBar
        {
            get { return (bool)GetValue(ShowNavigationBarProperty); }
            set { SetValue(ShowNavigationBarProperty, value); }
        }
        
        public RootView()
        {
            FixedMode = true;
            BarTextColor = Color.FromRgb(75,116,148);
            BackgroundColor = Color.White;
            BarTheme = BarThemeTypes.DarkWithoutAlpha;
            InitializeComponent();
        }
    }
}
