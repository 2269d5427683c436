/*
 * Drives a four-step device shipping wizard on top of the generated WebApi.ShippedViewModel. A
 * scanner from DependencyService sends every scan to _scanBarReader_ScanBarCompleted, which routes
 * it by the current StepContent. In step 1 the scan is the module IMEI, which loads the device
 * info and the company list. In steps 2 and 3 a second scan must name the same device. Step 4
 * sends the shipment with the chosen company and goes back a page. Steps are matched by reference,
 * so StepContent must only hold one of the four stored view instances.
 */
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using CastNet2App.MVVM;
using CastNet2App.OS;
using CastNet2App.Views;
using CastNet2App.Views.Admin;
using CastNet2App.WebApi;
using System;
using System.Linq;
using Xamarin.Forms;
using System.Threading;
using System.Threading.Tasks;

namespace CastNet2App.ViewModels.Admin
{
    public class ShippedViewModel : WebApi.ShippedViewModel
    {
        private INavigationService NS;
        private SimpleContainer CN;

        private IScanBarReader _scanBarReader;

        public int CompanyIndex
        {
            get;set;
        }
        public string ScanIMEI
        {
            get; set;
        }
        public string ActiceCode
        {
            get; set;
        }

        public object StepContent
        {
            get;set;
        }

        public string ModuleIMEI
        {
            get;set;
        }

        public string DeviceInfoUrl
        {
            get; set;
        }

        /// <summary>
        /// Created once per view model and reused, so the reference comparisons in the scan handler
        /// keep working.
        /// </summary>
        object contentStep1 = new ShippedViewStep1();
        object contentStep2 = new ShippedViewStep2(); 
        object contentStep3 = new ShippedViewStep3();
        object contentStep4 = new ShippedViewStep4();
        public ShippedViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
            CompanyIndex = -1;
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // Without a registered scanner the device cannot ship, so initialization fails with a
            // SwaggerException.
            _scanBarReader = DependencyService.Get<IScanBarReader>();
            if (_scanBarReader == null)
            {
                throw new SwaggerException("无法在该设备上进行发货");
            }
            _scanBarReader.ScanBarCompleted += _scanBarReader_ScanBarCompleted;
            _scanBarReader.StartScanBar();
            return base.OnInitializeAsync(cancellationToken);
        }

        private void _scanBarReader_ScanBarCompleted(object sender, EventArgs e)
        {
            // Scans that arrive while step 4 is shown are ignored.
            if(StepContent == contentStep1)
            {
                this.ModuleIMEI = _scanBarReader.Result;
                OnModuleIMEICompleted();
            }
            else if (StepContent == contentStep2 || StepContent == contentStep3)
            {
                this.ScanIMEI = _scanBarReader.Result;
                OnScanIMEICompleted();
            }
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Each activation restarts the wizard at step 1 with all fields cleared.
                this.CompanyIndex = -1;
                this.ScanIMEI = string.Empty;
                this.ActiceCode = string.Empty;
                this.StepContent = contentStep1;
                this.ModuleIMEI = string.Empty;
                this.DeviceInfoUrl = string.Empty;

                // These auto-properties raise no change notifications of their own, so Refresh
                // notifies all bound properties at once. Every step change calls it for that
                // reason.
                this.Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
                this.NS.GoBackAsync();
            }
            return base.OnActivateAsync(cancellationToken);
        }

        public void OnCancel()
        {
            NS.GoBackAsync();
        }

        public async void OnModuleIMEICompleted()
        {
            try
            {
                // A failure is reported through ExceptionHandler and leaves StepContent at step 1,
                // so another scan retries the lookup.
                var deviceInfo=await ApiClient.Default.SuperAdministrators_GetDeviceInfoUrlAsync(ModuleIMEI);
                this.Companies = deviceInfo.Companies;
                this.DeviceInfoUrl = deviceInfo.DevInfoUrl;
                this.StepContent = contentStep2;
                this.Refresh();
            }
            catch(Exception ex)
            {
               ExceptionHandler.DoWithException(ex);
            }
        }

        public void OnPrintCompleted()
        {
            try
            {
                this.StepContent = contentStep3;
                this.Refresh();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
        }

        public void OnScanIMEICompleted()
        {
            try
            {
                string imei;
                string actcode;
                // The second scan holds the device info url, which is split into imei and actcode.
                // The imei must equal the step 1 scan, or the wizard stays on its current step.
                CustomScanView.PaseDeviceInfoUrl(ScanIMEI, out imei, out actcode);
                if(ModuleIMEI!=imei)
                {
                    throw new SwaggerException("两次扫描设备不一致");
                }
                this.ScanIMEI = imei;
                this.ActiceCode = actcode;
                this.StepContent = contentStep4;
                this.Refresh();

            }catch(Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
        }

        public async void OnShipped()
        {
            // -1 is sent when no company is chosen or CompanyIndex is outside Companies, for
            // example index 3 when there are three companies.
            int companyId = -1;
            if(CompanyIndex>=0&&CompanyIndex<this.Companies.Count)
            {
                companyId = this.Companies[CompanyIndex].Id;
            }
            try
            {
                await ApiClient.Default.SuperAdministrators_PutShippedAsync(ScanIMEI, ActiceCode, companyId);
                await Application.Current.MainPage.DisplayAlert(null, "发货成功", "OK");
                await NS.GoBackAsync();
            }
            catch (Exception ex)
            {
                ExceptionHandler.DoWithException(ex);
            }
        }
    }
}
