/*
 * Declares one page and four step views, and each one builds its controls from its own XAML in its
 * constructor. The steps derive from ContentView rather than ContentPage, so they sit inside a
 * page instead of being navigated to.
 */
using Xamarin.Forms;

namespace CastNet2App.Views.Admin
{
    public partial class ShippedView : ContentPage
    {
        public ShippedView()
        {
            InitializeComponent();
        }
    }

    public partial class ShippedViewStep1 : ContentView
    {
        public ShippedViewStep1()
        {
            InitializeComponent();
        }
    }

    public partial class ShippedViewStep2 : ContentView
    {
        public ShippedViewStep2()
        {
            InitializeComponent();
        }
    }

    public partial class ShippedViewStep3 : ContentView
    {
        public ShippedViewStep3()
        {
            InitializeComponent();
        }
    }

    public partial class ShippedViewStep4 : ContentView
    {
        public ShippedViewStep4()
        {
            InitializeComponent();
        }
    }
}
