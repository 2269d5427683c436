using CastNet2App.MVVM;
using CastNet2App.ViewModels;
using CastNet2App.ViewModels.Manufacturer;
using CastNet2App.WebApi;
using Caliburn.Micro.Xamarin.Forms;
using System.Windows.Input;
using Xamarin.Forms;

namespace CastNet2App.WebApi
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "7.5.6218.39574")]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class RootDeviceViewItemModel : MyScreen
    {
        public static ImageSource ImageWorking = Controls.ImageResourceExtension.FromLoacalResource("device_working.png");
        public static ImageSource ImagePowerOn = Controls.ImageResourceExtension.FromLoacalResource("device_poweron.png");
        public static ImageSource ImageOffline = Controls.ImageResourceExtension.FromLoacalResource("device_offline.png");
        public static ImageSource ImageAdd = Controls.ImageResourceExtension.FromLoacalResource("device_add.png");

        public static ImageSource ImageAlarmError = Controls.ImageResourceExtension.FromLoacalResource("alarm_error.png");
        public static ImageSource ImageAlarmWarning = Controls.ImageResourceExtension.FromLoacalResource("alarm_warn.png");

        public ICommand TappedCommand { get; private set; }
        public bool IsEmptyDevice { get; set; }
        public ImageSource EquipmentIcon
        {
            get
            {
                if (IsEmptyDevice)
                    return ImageAdd;

                switch (WorkStatus)
                {
                    case WebApi.DeviceWorkStatus.PowerOn:
                        return ImagePowerOn;
                    case WebApi.DeviceWorkStatus.Working:
                        return ImageWorking;
                    default:
                        return ImageOffline;
                }
            }
        }
        public ImageSource AlarmIcon
        {
            get
            {
                switch (AlarmStatus)
                {
                    case DeviceAlarmStatus.Warn:
                        return ImageAlarmWarning;
                    case DeviceAlarmStatus.Error:
                        return ImageAlarmError;
                    default:
                        return null;
                }
            }
        }

        [Newtonsoft.Json.JsonProperty("IMEI", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string IMEI { get; set; }

        [Newtonsoft.Json.JsonProperty("EquipmentName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EquipmentName { get; set; }

        [Newtonsoft.Json.JsonProperty("WorkStatus", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeviceWorkStatus WorkStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("AlarmStatus", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DeviceAlarmStatus AlarmStatus { get; set; }

        [Newtonsoft.Json.JsonProperty("UseRatio", Required = Newtonsoft.Json.Required.DisallowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int UseRatio { get; set; }

        public RootDeviceViewItemModel()
            : base()
        {
            IsEmptyDevice = false;
            TappedCommand = new Command<object>((o) =>
            {
                OnTappedDevice();
            });
        }

        private async void OnTappedDevice()
        {
            if (IsEmptyDevice)
            {
                var customScanPage = new Views.CustomScanView();
                customScanPage.Disappearing += CustomScanPage_Disappearing;
                await App.Current.MainPage.Navigation.PushAsync(customScanPage);
            }
            
        }

        private void CustomScanPage_Disappearing(object sender, System.EventArgs e)
        {
            var page = sender as Views.CustomScanView;
            string imei, activeCode;

            if (page.GetDeviceScanInfo(out imei, out activeCode))
            {
                var app = Xamarin.Forms.Application.Current as App;
                string _workshop = string.Empty;
                var _root = Parent as RootDeviceViewModel;
                if (_root != null)
                {
                    _workshop = _root.SelectedWorkShop;
                }
                app.Adapter.For<ViewModels.Manufacturer.Device.DeviceAddNewViewModel>()
                    .WithParam(v => v.DeviceIEMILocal, imei)
                    .WithParam(v => v.WorkShop, _workshop)
                    .WithParam(v => v.ActiceCode, activeCode)
                    .WithParam(v => v.Parent, Parent)
                    .Navigate();
            }
        }
    }
}
