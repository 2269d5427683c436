using Xamarin.Forms;
using CastNet2App.WebApi;
using System;


namespace CastNet2App.ViewModels.Admin
{
    /// <summary>
    /// Reboot page. It builds on the shipped-device model.
    /// </summary>
    public class RebootViewModel : WebApi.ShippedViewModel
    {
        public void OnReboot()
        {
            try
            {
                // The page closes without waiting for the reboot request to finish.
                WebApi.ApiClient.Default.SuperAdministrators_RebootDeviceAsync("867223027124890");
                Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (AggregateException e)
            {
                SwaggerException.HandleTaskException(e);
            }
            catch (SwaggerException s)
            {
                s.ShowErrMsg();
            }
        }
    }
}
