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
        public string IMEI { get; set; }

        public void OnReboot()
        {
            try
            {
                // Waiting on the task wraps server errors in an AggregateException, which the
                // first catch unpacks; the page closes only once the reboot is recorded.
                WebApi.ApiClient.Default.SuperAdministrators_RebootDeviceAsync(IMEI).Wait();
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
