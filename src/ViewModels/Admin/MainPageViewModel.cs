/*
 * Admin home screen with three groups of behavior. Navigation handlers open the company, shipped,
 * activation and reboot pages through the injected navigation service. OnQR fetches each device's
 * IMEI and activation code and writes one QR image per device through the platform API held on the
 * App. LoginOut ends the session before returning to the login view. IsSuperAdmin is read from the
 * App's current user roles on each access.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using CastNet2App.ViewModels;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using Xamarin.Forms;
using CastNet2App.Views.Admin;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace CastNet2App.ViewModels.Admin
{
    public class MainPageViewModel : MVVM.MyScreen
    {
        INavigationService NS;
        SimpleContainer CN;

        public bool IsSuperAdmin
        {
            get
            {
                var app = (CastNet2App.App)Xamarin.Forms.Application.Current;
                return app.UserInfo.UserRoles.Contains(WebApi.RoleEnum.SuperAdmin);
            }
        }

        public MainPageViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
        }

        public void OnCreateNewCompany()
        {
            NS.NavigateToViewAsync<CreateNewCompanyView>();
        }
        public void OnShipped()
        {
            NS.NavigateToViewAsync<ShippedView>();
        }
        public void OnActive()
        {
            NS.NavigateToViewAsync<ActiveView>();
        }

        public async void OnQR()
        {
            WebApi.DeviceQRViewModel viewModel;
            try
            {
                viewModel = await WebApi.ApiClient.Default.SuperAdministrators_GetDeviceQRViewModelAsync();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
                return;
            }

            foreach (var device in viewModel.ListDevices)
            {
                QRCodeWriter qrCodeWriter = new QRCodeWriter();

                var strContent = String.Format("http://devinfo.example:81/update/devinfo.aspx?imei={0}&code={1}&",
                                                device.IMEI, device.ActivationCode);
                // The matrix is requested at 200 by 200, and its Width and Height are what
                // SaveBitmapData receives alongside the rendered pixels.
                BitMatrix bitMatrix = qrCodeWriter.encode(strContent, ZXing.BarcodeFormat.QR_CODE, 200, 200);
                BarcodeWriterPixelData bw = new BarcodeWriterPixelData();
                bw.Format = ZXing.BarcodeFormat.QR_CODE;

                var app = (CastNet2App.App)Xamarin.Forms.Application.Current;
                // Saving needs the platform API on the App; without it each code is still encoded
                // but no image is written, and the alert below still appears.
                if (app.g_OsApi != null)
                {
                    var pixels = bw.Write(bitMatrix).Pixels;
                    // Pixels come in 4-byte groups; the first and fourth byte of each group are
                    // exchanged, reordering the channels before the buffer is handed over.
                    for (int i = 0; i < pixels.Length; i += 4)
                    {
                        byte temp = pixels[i];
                        pixels[i] = pixels[i + 3];
                        pixels[i + 3] = temp;
                    }
                    app.g_OsApi.SaveBitmapData(pixels, bitMatrix.Width, bitMatrix.Height, device.IMEI, strContent);
                }
            }
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("提示", "输出二维码图片成功", "确定");
        }

        public async void OnReboot()
        {
            await NS.NavigateToViewAsync<RebootView>();
        }

        public async void LoginOut()
        {
            try
            {
                // Navigation to the login root happens only after logout succeeds; a failure goes
                // to ExceptionHandler and the page stays.
                await WebApi.ApiClient.Default.Account_LogoutAsync();
                await App.NavigateToRootViewAsync<Views.LoginView>();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
        }
    }
}
