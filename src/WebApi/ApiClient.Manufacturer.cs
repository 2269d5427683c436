using System.Collections.ObjectModel;

namespace CastNet2App.WebApi
{
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "7.5.6218.39574")]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class ActiveViewModel : MVVM.MyScreen
    {
        [Newtonsoft.Json.JsonProperty("IEMIs", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<string> IEMIs { get; set; }

        [Newtonsoft.Json.JsonProperty("Companies", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ObservableCollection<CompanyInfo> Companies { get; set; }

        [Newtonsoft.Json.JsonProperty("EquipmentName", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string EquipmentName { get; set; }

        [Newtonsoft.Json.JsonProperty("WorkShop", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string WorkShop { get; set; }
    }
}
