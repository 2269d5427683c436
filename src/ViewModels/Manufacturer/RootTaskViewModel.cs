/*
 * Task tab screen whose constructor only stores the navigation service and container; it declares
 * no other members of its own.
 */
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;

namespace CastNet2App.ViewModels.Manufacturer
{
    public class RootTaskViewModel : TabScreen
    {
        INavigationService NS;
        Caliburn.Micro.SimpleContainer CN;
        public RootTaskViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
        }
    }
}
