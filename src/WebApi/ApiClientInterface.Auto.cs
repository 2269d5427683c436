namespace CastNet2App.WebApi
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum RoleEnum
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"100")]
        SuperAdmin = 100,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"101")]
        ProductionAdmin = 101,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"102")]
        ShippingAdmin = 102,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"200")]
        ManufacturerAdmin = 200,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"201")]
        ManufacturerUser = 201,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"300")]
        OEMAdmin = 300,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"301")]
        OEMUser = 301,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum RootPageType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        Admin = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"1")]
        OEM = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"2")]
        Manufacturer = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum DateFilterType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        Year = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"1")]
        Month = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"2")]
        Week = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"3")]
        Day = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum CompanyType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        Begin = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"1")]
        OEMs = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"2")]
        Manufacturer = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"3")]
        End = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum DeviceWorkStatus
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        Offline = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"20")]
        PowerOff = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"21")]
        PowerOn = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"22")]
        Working = 22,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum DeviceAlarmStatus
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        None = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"1")]
        Info = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"2")]
        Warn = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"3")]
        Error = 3,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum ChartType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        Bar = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"1")]
        Line = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"2")]
        Pie = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum ChartDataType
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        Total = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"1")]
        GoodProduct = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "7.5.6218.39574")]
    public enum ShiftsNoEnum
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"0")]
        NullShift = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"1")]
        MorningShift = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"2")]
        MiddleShift = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute(Value = @"3")]
        NightShift = 3,
    }
}
