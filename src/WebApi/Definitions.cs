namespace CastNet2App.WebApi {
    using Newtonsoft.Json;
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class UserLoginInfoViewModel 
    {
        [JsonPropertyAttribute("DisplayName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string DisplayName { get; set; }
        
        [JsonPropertyAttribute("PageType", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public RootPageType PageType { get; set; }
        
        [JsonPropertyAttribute("ShouldChangePassword", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public bool ShouldChangePassword { get; set; }
        
        [JsonPropertyAttribute("LoginMessage", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string LoginMessage { get; set; }
        
        [JsonPropertyAttribute("UserRoles", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<RoleEnum> UserRoles { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class UserInfoViewModel 
    {
        [JsonPropertyAttribute("PhoneNumber", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string PhoneNumber { get; set; }
        
        [JsonPropertyAttribute("CompanyName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string CompanyName { get; set; }
        
        [JsonPropertyAttribute("CompanyRegistrationDate", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public System.DateTime CompanyRegistrationDate { get; set; }
        
        [JsonPropertyAttribute("CompanyExpireDate", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public System.DateTime CompanyExpireDate { get; set; }
        
        [JsonPropertyAttribute("CurDevicesCount", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public int CurDevicesCount { get; set; }
        
        [JsonPropertyAttribute("MaxDevicesCount", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public int MaxDevicesCount { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class ChangePasswordBindingModel 
    {
        [JsonPropertyAttribute("OldPassword", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public string OldPassword { get; set; }
        
        [JsonPropertyAttribute("NewPassword", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public string NewPassword { get; set; }
        
        [JsonPropertyAttribute("ConfirmPassword", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string ConfirmPassword { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class UnHandelExcptionModel 
    {
        [JsonPropertyAttribute("Device", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string Device { get; set; }
        
        [JsonPropertyAttribute("OS", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string OS { get; set; }
        
        [JsonPropertyAttribute("Msg", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string Msg { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class CreateNewCompanyViewModel : Caliburn.Micro.Screen 
    {
        
        private string _companyName;
        
        private CompanyType _companyType;
        
        private string _phoneNumber;
        
        [JsonPropertyAttribute("CompanyName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                if ((_companyName != value))
                {
                    _companyName = value;
                    NotifyOfPropertyChange("CompanyName");
                }
            }
        }
        
        [JsonPropertyAttribute("CompanyType", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public CompanyType CompanyType
        {
            get
            {
                return _companyType;
            }
            set
            {
                if ((_companyType != value))
                {
                    _companyType = value;
                    NotifyOfPropertyChange("CompanyType");
                }
            }
        }
        
        [JsonPropertyAttribute("PhoneNumber", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                if ((_phoneNumber != value))
                {
                    _phoneNumber = value;
                    NotifyOfPropertyChange("PhoneNumber");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class DeviceQRViewModel 
    {
        [JsonPropertyAttribute("listDevices", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<DeviceQRItem> ListDevices { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class DeviceQRItem 
    {
        [JsonPropertyAttribute("IMEI", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string IMEI { get; set; }
        
        [JsonPropertyAttribute("activationCode", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string ActivationCode { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class ShippedViewModel : Caliburn.Micro.Screen 
    {
        
        private string _devInfoUrl;
        
        private ObservableCollection<CompanyInfo> _companies;
        
        [JsonPropertyAttribute("DevInfoUrl", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string DevInfoUrl
        {
            get
            {
                return _devInfoUrl;
            }
            set
            {
                if ((_devInfoUrl != value))
                {
                    _devInfoUrl = value;
                    NotifyOfPropertyChange("DevInfoUrl");
                }
            }
        }
        
        [JsonPropertyAttribute("Companies", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<CompanyInfo> Companies
        {
            get
            {
                return _companies;
            }
            set
            {
                if ((_companies != value))
                {
                    _companies = value;
                    NotifyOfPropertyChange("Companies");
                }
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class CompanyInfo 
    {
        [JsonPropertyAttribute("id", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public int Id { get; set; }
        
        [JsonPropertyAttribute("name", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string Name { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class DevicesViewModel 
    {
        [JsonPropertyAttribute("listWorkShop", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<string> ListWorkShop { get; set; }
        
        [JsonPropertyAttribute("listDevices", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<RootDeviceViewItemModel> ListDevices { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class DevicesAddNewViewModel 
    {
        [JsonPropertyAttribute("IEMI", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string IEMI { get; set; }
        
        [JsonPropertyAttribute("OEMName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string OEMName { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class ActiveViewModelSubmit 
    {
        [JsonPropertyAttribute("Iemi", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string Iemi { get; set; }
        
        [JsonPropertyAttribute("CompanyId", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public int CompanyId { get; set; }
        
        [JsonPropertyAttribute("EquipmentName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string EquipmentName { get; set; }
        
        [JsonPropertyAttribute("WorkShop", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string WorkShop { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class StatisticsFilterModel 
    {
        [JsonPropertyAttribute("dieName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string DieName { get; set; }
        
        [JsonPropertyAttribute("equipmentName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string EquipmentName { get; set; }
        
        [JsonPropertyAttribute("shiftsNo", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public ShiftsNoEnum ShiftsNo { get; set; }
        
        [JsonPropertyAttribute("filterType", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public DateFilterType FilterType { get; set; }
        
        public override bool Equals(object obj) 
        {
            StatisticsFilterModel t = obj as StatisticsFilterModel;
            if ((t != null)
                        && ((this.DieName == t.DieName)
                        && ((this.EquipmentName == t.EquipmentName)
                        && ((this.FilterType == t.FilterType)
                        && (this.ShiftsNo == t.ShiftsNo))))) {
                return true;
            }
            return base.Equals(obj);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class StatisticsViewModel 
    {
        [JsonPropertyAttribute("listDieName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<string> ListDieName { get; set; }
        
        [JsonPropertyAttribute("listEquipmentName", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<string> ListEquipmentName { get; set; }
        
        [JsonPropertyAttribute("listSeries", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public ObservableCollection<StatisticsDataViewModel> ListSeries { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public partial class SeriesPoint 
    {
        [JsonPropertyAttribute("Label", Required=Required.Default, NullValueHandling=NullValueHandling.Ignore)]
        public string Label { get; set; }
        
        [JsonPropertyAttribute("Value", Required=Required.DisallowNull, NullValueHandling=NullValueHandling.Ignore)]
        public double Value { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "8.5.6261.27105")]
    public partial class SwaggerException : System.Exception
    {
        public int StatusCode { get; private set; }
        public byte[] ResponseData { get; private set; }
    
        public SwaggerException(string message, int statusCode, byte[] responseData, System.Exception innerException) : base(message, innerException)
        {
            StatusCode = statusCode;
            ResponseData = responseData;
        }
    
        public override string ToString()
        {
            return string.Format("HTTP Response: \n\n{0}\n\n{1}", (ResponseData == null) ? "(null)" : System.Text.Encoding.UTF8.GetString(ResponseData, 0, ResponseData.Length), base.ToString());
        }
        public SwaggerException(string message) : this(message, 602, null, null)
        {
        }
        public void ShowErrMsg()
        {
            Xamarin.Forms.Application.Current.MainPage.DisplayAlert("错误", this.Message, "OK");
        }



        public static void HandleTaskException(AggregateException ex)
        {
            if (ex.InnerException is SwaggerException)
            {
                (ex.InnerException as SwaggerException)?.ShowErrMsg();
            }
            else
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("错误", "发生未知错误", "OK");
            }
        }

    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "8.5.6261.27105")]
    public partial class SwaggerException<TResponse> : SwaggerException
    {
        public TResponse Response { get; private set; }
    
        public SwaggerException(string message, int statusCode, byte[] responseData, TResponse response, System.Exception innerException) : base(message, statusCode, responseData, innerException)
        {
            Response = response;
        }
    
    }
}
