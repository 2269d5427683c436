/*
 * Code-behind for a content view whose layout comes wholly from its XAML.
 */
using Xamarin.Forms;

namespace CastNet2App.Views.Manufacturer
{
    /// <summary>
    /// 个人中心
    /// </summary>
    public partial class RootMeView : ContentView
    {
        public RootMeView()
        {
            InitializeComponent();
        }
    }
}
