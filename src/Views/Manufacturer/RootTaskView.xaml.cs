/*
 * A content view, not a page, whose controls load from its XAML when it is constructed.
 */
using Xamarin.Forms;

namespace CastNet2App.Views.Manufacturer
{
    public partial class RootTaskView : ContentView
    {
        public RootTaskView()
        {
            InitializeComponent();
        }
    }
}
