/*
 * Collects the old password and the new one twice, sends them to the account API, and on success
 * returns the app to a fresh login screen. UserName comes from the application property that the
 * login screen's Account setter writes, and the password fields are filled by binding before
 * OnChangePassword runs.
 */
using Caliburn.Micro.Xamarin.Forms;
using CastNet2App.WebApi;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CastNet2App.ViewModels
{
    public class ChangePasswordViewModel : CastNet2App.MVVM.MyScreen
    {
        INavigationService NS;
        Caliburn.Micro.SimpleContainer CN;

        public string UserName { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword1 { get; set; }
        public string NewPassword2 { get; set; }

        public bool ShowNavigationBar { get; set; }
        public ChangePasswordViewModel(INavigationService ns, Caliburn.Micro.SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // UserName is a plain auto-property, so the view only sees the loaded value after this
            // manual change notice.
            UserName = App.GetProperty<string>("username");
            NotifyOfPropertyChange(() => UserName);

            return base.OnInitializeAsync(cancellationToken);
        }

        public void Cancel()
        {
            NS.GoBackAsync();
        }

        public async void OnChangePassword()
        {
            try
            {
                var upwd = new ChangePasswordBindingModel { OldPassword = OldPassword, NewPassword = NewPassword1, ConfirmPassword = NewPassword2 };
                await ApiClient.Default.Account_ChangePasswordAsync(upwd);
                // The login page becomes the new root, so the user signs in again; any API or
                // navigation failure goes to ExceptionHandler instead.
                await App.NavigateToRootViewAsync<Views.LoginView>();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
        }
    }
}
