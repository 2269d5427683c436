/*
 * Base for tab pages that adds a bindable icon, raising a change notice whenever it is replaced so
 * the tab bar can update.
 */
using Caliburn.Micro;
using CastNet2App.MVVM;
using Xamarin.Forms;

namespace CastNet2App.ViewModels
{
    public class TabScreen : MyScreen
    {
        FileImageSource _displayIcon;
        public FileImageSource DisplayIcon
        {
            get { return _displayIcon; }
            set { _displayIcon = value; NotifyOfPropertyChange("DisplayIcon"); }
        }

        public TabScreen()
        {
        }
    }
}
