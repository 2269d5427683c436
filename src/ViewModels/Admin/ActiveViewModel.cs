/*
 * Activates a device from the admin side: on initialization it fetches the selectable IMEI and
 * company lists from the server into the inherited properties, and OnActive sends the chosen IMEI,
 * equipment name, workshop and company back as an activation request. Both server calls are waited
 * on synchronously. Failures from OnActive arrive wrapped in AggregateException and go through
 * SwaggerException.HandleTaskException.
 */
using System;
using Xamarin.Forms;
using CastNet2App.WebApi;
using System.Threading;
using System.Threading.Tasks;

namespace CastNet2App.ViewModels.Admin
{
    public class ActiveViewModel : WebApi.ActiveViewModel
    {
        public string SelectedIemi { get; set; }
        public CompanyInfo SelectedCompany { get; set; }


        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Blocks until the list response arrives; any failure lands in the catch, and base
                // initialization still runs afterwards.
                var r = ApiClient.Default.Active_GetActiveViewModelAsync().Result;
                this.IEMIs = r.IEMIs;
                this.Companies = r.Companies;
                this.Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
            return base.OnInitializeAsync(cancellationToken);
        }

        public void OnActive()
        {
            var viewModel = new ActiveViewModelSubmit()
            {
                Iemi = SelectedIemi,
                EquipmentName = EquipmentName,
                WorkShop = WorkShop,
                CompanyId = -1
            };
            // CompanyId stays -1 when no company was picked, so a null SelectedCompany sends -1;
            // otherwise the company's Id is sent.
            if (SelectedCompany != null)
            {
                viewModel.CompanyId = SelectedCompany.Id;
            }
            try
            {
                ApiClient.Default.Device_PutActiveAnyAsync(viewModel).Wait();
                App.Current.MainPage.DisplayAlert(null, "激活成功", "OK");
                App.Current.MainPage.Navigation.PopAsync();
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
