/*
 * A page whose layout and controls are loaded from its XAML when it is constructed.
 */
using Xamarin.Forms;

namespace CastNet2App.Views.Admin
{
    public partial class ActiveView : ContentPage
    {
        public ActiveView()
        {
            InitializeComponent();
        }
    }
}
