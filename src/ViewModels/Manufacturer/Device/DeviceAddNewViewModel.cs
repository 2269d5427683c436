/*
 * Adds a scanned device for the manufacturer. ActiceCode and DeviceIEMILocal are set before the
 * screen initializes, and initialization asks the server to resolve them into the device's IMEI
 * and OEM name. OnAddNew submits that server IMEI with the entered workshop and equipment name as
 * an activation. CanOnAddNew gates the add action, so the setters of both text fields re-raise it.
 */
using System;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using CastNet2App.WebApi;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace CastNet2App.ViewModels.Manufacturer.Device
{
    public class DeviceAddNewViewModel : Screen
    {
        INavigationService NS;
        SimpleContainer CN;
        public string ActiceCode { get; set; }
        public string DeviceIEMILocal { get; set; }

        string _deviceIEMIServer;
        public string DeviceIEMIServer
        {
            get { return _deviceIEMIServer; }
            set { _deviceIEMIServer = value; this.NotifyOfPropertyChange("DeviceIEMIServer"); }
        }
        string _oEMName;
        public string OEMName
        {
            get { return _oEMName; }
            set { _oEMName = value; this.NotifyOfPropertyChange("OEMName"); }
        }
        string _workShop;
        public string WorkShop
        {
            get { return _workShop; }
            set { _workShop = value; this.NotifyOfPropertyChange("WorkShop"); this.NotifyOfPropertyChange(() => this.CanOnAddNew); }
        }
        string _equipmentName;
        public string EquipmentName
        {
            get { return _equipmentName; }
            set { _equipmentName = value; this.NotifyOfPropertyChange("EquipmentName"); this.NotifyOfPropertyChange(() => this.CanOnAddNew); }
        }


        /// <summary>
        /// Extra switch ANDed into the guard; it starts true, so by default only the two text
        /// fields decide.
        /// </summary>
        bool _canOnAddNew = true;
        public bool CanOnAddNew
        {
            // Both fields must hold non-blank text: WorkShop "A" with EquipmentName " " yields
            // false.
            get { return _canOnAddNew && !string.IsNullOrWhiteSpace(this.WorkShop) && !string.IsNullOrWhiteSpace(this.EquipmentName); }
            set { _canOnAddNew = value; this.NotifyOfPropertyChange("CanOnAddNew"); }
        }

        public DeviceAddNewViewModel(INavigationService ns, SimpleContainer continer)
        {
            NS = ns;
            CN = continer;
        }
        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // InitData is not awaited, so initialization completes before the lookup returns; the
            // IMEI and OEM name fill in later through their change notifications.
            this.InitData();
            return base.OnInitializeAsync(cancellationToken);
        }
        private async void InitData()
        {
            try
            {
                var viewModel = await ApiClient.Default.Device_GetDevicesAddNewViewModelAsync(this.DeviceIEMILocal, this.ActiceCode);
                this.DeviceIEMIServer = viewModel.IEMI;
                this.OEMName = viewModel.OEMName;
            }
            catch (Exception x)
            {
                x.DoWithException();
                // A failed lookup leaves nothing to add, so the screen returns to the previous
                // page.
                await NS.GoBackAsync(true);
            }
        }

        public async void OnAddNew()
        {
            // The server-resolved IMEI is sent rather than DeviceIEMILocal, and CompanyId -1 marks
            // no company.
            var viewModel = new ActiveViewModelSubmit()
            {
                CompanyId = -1,
                EquipmentName = this.EquipmentName,
                Iemi = this.DeviceIEMIServer,
                WorkShop = this.WorkShop,
            };
            try
            {
                await ApiClient.Default.Device_PutActiveAsync(viewModel);
                // When the parent is the device tab, its list is reloaded for the workshop just
                // used before going back.
                var vm = this.Parent as Manufacturer.RootDeviceViewModel;
                if (vm != null)
                {
                    vm.InitDevices(this.WorkShop);
                }
                await this.NS.GoBackAsync(true);
            }
            catch (Exception x)
            {
                x.DoWithException();
            }
        }
    }
}
