/*
 * Login page that hides its navigation bar and loads its XAML; the binding-context override only
 * calls the base handler.
 */
using Xamarin.Forms;

namespace CastNet2App.Views
{
    public partial class LoginView : ContentPage
    {
        public LoginView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
        }
    }
}
