/*
 * A page whose layout and controls are loaded from its XAML when it is constructed.
 */
using Xamarin.Forms;

namespace CastNet2App.Views.Manufacturer.Device
{
    public partial class DeviceAddNewView : ContentPage
    {
        public DeviceAddNewView()
        {
            InitializeComponent();
        }
    }
}
