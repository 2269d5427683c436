/*
 * Drives the login page: it signs in with an account and password, or on startup with a stored
 * token, then checks the client version, loads the user's login info and replaces the root page by
 * its page type. The account lives in the application property bag under "username", where other
 * screens read it, while the password stays only in this object. CanLogin gates the login button,
 * Account and Pwd raise its change notice, and IsBusy is set around each server round trip.
 */
using Caliburn.Micro;
using CastNet2App.Views;
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Caliburn.Micro.Xamarin.Forms;
using CastNet2App.MVVM;
using Acr.UserDialogs;
using CastNet2App.WebApi;
using System.Net.Http;
using System.Threading;

namespace CastNet2App.ViewModels
{
    public class LoginViewModel : MyScreen
    {
        string _pwd = "";
        INavigationService NS;
        SimpleContainer CN;
        /// <summary>
        /// Setting the account also re-evaluates CanLogin; the getter turns a missing property into
        /// an empty string.
        /// </summary>
        public string Account
        {
            set {
                Application.Current.Properties["username"] = value;
                NotifyOfPropertyChange(() => Account);
                NotifyOfPropertyChange(() => CanLogin);
            }
            get
            {
                return App.GetProperty<string>("username") ?? string.Empty;
            }
        }

        public string Pwd
        {
            set {
                _pwd = value;
                NotifyOfPropertyChange(() => Pwd);
                NotifyOfPropertyChange(() => CanLogin);
            }
            get
            {
                return _pwd;
            }
        }

        bool _canLogin = true;
        public bool CanLogin
        {
            get
            {
                // True only when both fields hold non-blank text and the flag is set; the setter
                // changes just the flag, so blank fields keep the button off whatever is assigned.
                return !(string.IsNullOrWhiteSpace(Account) || string.IsNullOrWhiteSpace(Pwd)) && _canLogin;
            }

            set
            {
                _canLogin = value;
                NotifyOfPropertyChange("CanLogin");
            }
        }

        

        public LoginViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            bool isVerOk = true;
            try
            {
                // A stored token means an earlier session, so login is attempted without input.
                if (App.GetProperty<string>("token") != null)
                {
                    IsBusy = true;
                    CanLogin = false;
                    
                    // Fills the password box with a placeholder while the automatic login runs;
                    // the finally block clears it again.
                    Pwd = "**************";
                    isVerOk = await CheckNewVersionAsync();
                    if (isVerOk)
                    {
                        await CheckLoginInfoAsync();
                    }
                    
                }
            }
            catch (Exception ex)
            {
                // Any failure drops the token and saves the properties, so the next start shows
                // the plain login form.
                Application.Current.Properties["token"] = null;
                await Application.Current.SavePropertiesAsync();
            }
            finally
            {
                // isVerOk starts true, so this throw only follows a check that found a newer
                // version; it then skips resetting the busy and login state below.
                if(!isVerOk)
                {
                    throw new Exception(string.Format("版本过低，无法继续运行。版本号:{0}", AppVer.Version));
                }
                IsBusy = false;
                CanLogin = true;
                Pwd = string.Empty;
            }

            await base.OnInitializeAsync(cancellationToken);
        }

        async Task<bool> CheckNewVersionAsync()
        {
            try
            {
                // A non-empty address means a newer version exists; a true alert result is the
                // accept button, which opens that address.
                string url = await  ApiClient.Default.GetNewVersionAsync();
                if (!string.IsNullOrEmpty(url))
                {
                    await Application.Current.MainPage.DisplayAlert("提示", "发现新版本，请先进行升级", "确定", "退出").ContinueWith((t) =>
                    {
                        if(t.Result)
                            Device.OpenUri(new Uri(url));
                    });
                    return false;
                }
            }
            catch (Exception ex)
            {
                
            }
            // A failed lookup is treated like no update, so only a found update returns false.
            return true;
        }

        async Task CheckLoginInfoAsync()
        {
            // Sends the platform name and client version; the returned info is kept on App for
            // other screens.
            var userInfo = await ApiClient.Default.Account_GetUserLoginInfoAsync(Device.OS.ToString(), AppVer.Version);
            (App.Current as App).UserInfo = userInfo;
            if (!string.IsNullOrEmpty(userInfo.LoginMessage))
            {
                await Application.Current.MainPage.DisplayAlert("提示", userInfo.LoginMessage, "确定");
            }
            // The page type decides which root page replaces the login screen.
            switch (userInfo.PageType)
            {
                case RootPageType.Admin:
                    await App.NavigateToRootViewAsync<Views.Admin.MainPageView>();
                    break;
                case RootPageType.OEM: {
                        break;
                    }
                case RootPageType.Manufacturer: {
                        await App.NavigateToRootViewAsync<Views.Manufacturer.RootView>();
                    } break;
                default: {

                        await Application.Current.MainPage.DisplayAlert("错误", "请重新登录。", "确定"); 
                    }
                    break;
            }
            // Checked after the switch above, whichever page type was handled.
            if (userInfo.ShouldChangePassword)
            {
                await Application.Current.MainPage.DisplayAlert("提示", "密码过于简单，请先进行修改", "确定");
                await NS.NavigateToViewAsync<ChangePasswordView>(null, true);
            }
        }

        public async void Login()
        {
            CanLogin = false;
            IsBusy = true;
            try
            {
                await ApiClient.Default.GetLoginTokenAsync(Account, Pwd);
                await CheckLoginInfoAsync();
                Pwd = string.Empty;
            }
            catch(Exception ex)
            {
                // Unwraps to the innermost exception, whose message carries the transport error
                // text matched below.
                while (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                }
                if(ex.Message.Contains("A connection with the server could not be established"))
                {
                    try
                    {
                        using (var client = new HttpClient())
                        {
                            // Asks a lookup service for a server address and rebuilds the shared
                            // ApiClient on port 81, so the next attempt goes there.
                            string address = await client.GetStringAsync("https://server.example/webapiip.php");
                            ApiClient.Default = new ApiClient(address, 81, WebServer.ServiceVer.TagName);
                        }
                    }
                    catch (Exception)
                    {
                        // Without the lookup the server address stays as it was.
                    }
                    await Application.Current.MainPage.DisplayAlert("错误", "连接服务器出现错误，请重新连接", "确定");
                    // The finally block still re-enables login after this return.
                    return;
                }
                ExceptionHandler.DoWithException(ex);
            }
            finally
            {
                CanLogin = true;
                IsBusy = false;
            }
        }
    }
}
