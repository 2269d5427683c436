/*
 * Caliburn.Micro screen that passes each new IsBusy value to App.ShowLoading before notifying
 * bindings.
 */
using Caliburn.Micro;
using Xamarin.Forms;

namespace CastNet2App.MVVM
{
    public class MyScreen : Screen
    {
        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                App.ShowLoading(value);
                NotifyOfPropertyChange(nameof(IsBusy));
            }
        }
    }
}
