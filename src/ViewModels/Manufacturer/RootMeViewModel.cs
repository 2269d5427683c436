/*
 * Shows the signed-in company's details on the profile tab and offers password change and logout.
 * The user info is fetched once at initialization and every text property is derived from it on
 * read, so Refresh announces them all together.
 */
using Caliburn.Micro;
using CastNet2App.MVVM;
using CastNet2App.WebApi;
using System;
using Caliburn.Micro.Xamarin.Forms;
using System.Windows.Input;
using Xamarin.Forms;
using System.Linq.Expressions;
using CastNet2App.Views;
using Acr.UserDialogs;
using System.Threading;
using System.Threading.Tasks;

namespace CastNet2App.ViewModels.Manufacturer
{
    public class RootMeViewModel : TabScreen
    {
        INavigationService NS;
        SimpleContainer CN;

        public ICommand ChangePasswordCommand { get; private set; }

        /// <summary>
        /// Starts as an empty instance so bindings read defaults before the server data arrives.
        /// </summary>
        UserInfoViewModel _userInfo = new UserInfoViewModel();

        public RootMeViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
            ChangePasswordCommand = new Command((o) => OnChangePassword());
        }

        public string CompanyName { get { return _userInfo.CompanyName; } }
        public string CompanyRegistrationDateText { get { return string.Format("注册时间 {0}", _userInfo.CompanyRegistrationDate.ToString("yyyy/MM/dd")); } }
        /// <summary>
        /// Days left until expiry, formatted with F0; for example 10.6 days shows as 11, and a past
        /// date gives a negative count.
        /// </summary>
        public string CompanyExpireDateText { get { return string.Format("剩余{0:F0}天", (_userInfo.CompanyExpireDate - DateTime.Now).TotalDays); } }
        /// <summary>
        /// A maximum of -1 shows the unlimited label instead of a number.
        /// </summary>
        public string DevicesCountText { get { return string.Format("账号正常   接入 {0}/{1}", _userInfo.CurDevicesCount, _userInfo.MaxDevicesCount == -1 ? "无限制" : _userInfo.MaxDevicesCount.ToString()); } }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                _userInfo = ApiClient.Default.Account_GetUserInfoAsync().Result;
                Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
                // If the info cannot be loaded, the error is reported and the navigation service
                // goes back.
                NS.GoBackAsync(true);
            }
            return base.OnInitializeAsync(cancellationToken);
        }

        public void OnChangePassword()
        {
            // Passes the phone number as the change-password page's UserName parameter.
            NS.For<CastNet2App.ViewModels.ChangePasswordViewModel>().WithParam(v => v.UserName, _userInfo.PhoneNumber).Navigate(true);
        }

        public async void OnLoginOut()
        {
            try
            {
                await ApiClient.Default.Account_LogoutAsync();
                await App.NavigateToRootViewAsync<LoginView>();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
        }
    }
}
