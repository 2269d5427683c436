/*
 * Sends every web API call through one HttpClient to a base URL built from address, port and tag,
 * and adds the stored login token as a Bearer header whenever the application properties hold one.
 * GetLoginTokenAsync posts form-encoded credentials to the Token route, then stores and saves the
 * returned access_token, which later calls pick up. Account_LogoutAsync removes and saves the
 * token once the server accepts the logout. Each typed method only builds a route, a query string
 * and perhaps a JSON body for SendAsync, which turns a failing status into SwaggerException and an
 * empty body into the default value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace CastNet2App.WebApi
{
    /// <summary>
    /// Client of the cloud service's web API: one method a call, routed api/{Controller}/{Action};
    /// the login token is kept in the application's properties and sent with every call.
    /// </summary>
    public partial class ApiClient
    {
        public static ApiClient Default;

        readonly string _baseUrl;
        readonly HttpClient _httpClient = new HttpClient();

        public ApiClient(string address, int port, string tag)
        {
            // The base ends in a slash, so routes such as Token or api/Account/Logout are appended
            // as they stand; address "host", port 80 and tag "svc" give host:80/svc/ after the
            // http scheme.
            _baseUrl = string.Format("http://{0}:{1}/{2}/", address, port, tag);
        }

        public async Task<string> GetLoginTokenAsync(string account, string pwd)
        {
            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "password" }, { "username", account }, { "password", pwd }
            });
            // The token endpoint answers with a JSON object. A missing access_token casts to null,
            // which is then stored, and SendAsync then sends no Authorization header.
            var token = (string)(await SendAsync<JObject>(HttpMethod.Post, "Token", content).ConfigureAwait(false))["access_token"];
            // Storing the token in the shared properties is what authorizes later calls, because
            // SendAsync reads it from there on every request; saving keeps it for the next start.
            Application.Current.Properties["token"] = token;
            await Application.Current.SavePropertiesAsync().ConfigureAwait(false);
            return token;
        }

        public Task<string> GetNewVersionAsync() =>
            SendAsync<string>(HttpMethod.Get, "api/GetNewVersion" + Query("os", Device.OS, "ver", AppVer.Version));

        public Task<UserLoginInfoViewModel> Account_GetUserLoginInfoAsync(string os, string ver) =>
            SendAsync<UserLoginInfoViewModel>(HttpMethod.Get, "api/Account/GetUserLoginInfo" + Query("os", os, "ver", ver));

        public Task Account_ChangePasswordAsync(ChangePasswordBindingModel model) =>
            SendAsync<object>(HttpMethod.Post, "api/Account/ChangePassword", Json(model));

        public async Task Account_LogoutAsync()
        {
            // If the server call throws, the token is left in place, so the client stays logged in
            // on its side.
            await SendAsync<object>(HttpMethod.Post, "api/Account/Logout").ConfigureAwait(false);
            Application.Current.Properties.Remove("token");
            await Application.Current.SavePropertiesAsync().ConfigureAwait(false);
        }

        public Task<UserInfoViewModel> Account_GetUserInfoAsync() =>
            SendAsync<UserInfoViewModel>(HttpMethod.Get, "api/Account/GetUserInfo");

        public Task Debug_PutUnHandleExceptionAsync(UnHandelExcptionModel model) =>
            SendAsync<object>(HttpMethod.Put, "api/Debug/PutUnHandleException", Json(model));

        public Task SuperAdministrators_CreateNewCompanyAsync(CreateNewCompanyViewModel model) =>
            SendAsync<object>(HttpMethod.Post, "api/SuperAdministrators/CreateNewCompany", Json(model));

        public Task<DeviceQRViewModel> SuperAdministrators_GetDeviceQRViewModelAsync() =>
            SendAsync<DeviceQRViewModel>(HttpMethod.Get, "api/SuperAdministrators/GetDeviceQRViewModel");

        public Task SuperAdministrators_RebootDeviceAsync(string imei) =>
            SendAsync<object>(HttpMethod.Post, "api/SuperAdministrators/RebootDevice" + Query("imei", imei));

        public Task<ShippedViewModel> SuperAdministrators_GetDeviceInfoUrlAsync(string imei) =>
            SendAsync<ShippedViewModel>(HttpMethod.Get, "api/SuperAdministrators/GetDeviceInfoUrl" + Query("imei", imei));

        public Task SuperAdministrators_PutShippedAsync(string imei, string code, int companyId) =>
            SendAsync<object>(HttpMethod.Put, "api/SuperAdministrators/PutShipped" + Query("imei", imei, "code", code, "companyId", companyId));

        public Task<ActiveViewModel> Active_GetActiveViewModelAsync() =>
            SendAsync<ActiveViewModel>(HttpMethod.Get, "api/Active/GetActiveViewModel");

        public Task Device_PutActiveAnyAsync(ActiveViewModelSubmit model) =>
            SendAsync<object>(HttpMethod.Put, "api/Device/PutActiveAny", Json(model));

        public Task Device_PutActiveAsync(ActiveViewModelSubmit model) =>
            SendAsync<object>(HttpMethod.Put, "api/Device/PutActive", Json(model));

        public Task<DevicesViewModel> Device_GetDevicesViewModelAsync(string workshop) =>
            SendAsync<DevicesViewModel>(HttpMethod.Get, "api/Device/GetDevicesViewModel" + Query("workshop", workshop));

        public Task<DevicesAddNewViewModel> Device_GetDevicesAddNewViewModelAsync(string imei, string code) =>
            SendAsync<DevicesAddNewViewModel>(HttpMethod.Get, "api/Device/GetDevicesAddNewViewModel" + Query("imei", imei, "code", code));

        public Task<StatisticsViewModel> Statistics_Post_GetStatisticsViewModelAsync(StatisticsFilterModel filter) =>
            SendAsync<StatisticsViewModel>(HttpMethod.Post, "api/Statistics/Post_GetStatisticsViewModel", Json(filter));

        public Task<ObservableCollection<StatisticsDataViewModel>> Statistics_Post_GetStatisticsDataViewModelAsync(StatisticsFilterModel filter) =>
            SendAsync<ObservableCollection<StatisticsDataViewModel>>(HttpMethod.Post, "api/Statistics/Post_GetStatisticsDataViewModel", Json(filter));

        /// <summary>
        /// Takes names and values in alternating order, so it needs an even count. Values are
        /// converted with Convert.ToString and escaped, but names are not: Query("imei", "a b",
        /// "companyId", 5) gives ?imei=a%20b&amp;companyId=5, and a null value gives an empty one
        /// such as imei=.
        /// </summary>
        static string Query(params object[] namesAndValues)
        {
            var pairs = new List<string>();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                pairs.Add(namesAndValues[i] + "=" + Uri.EscapeDataString(Convert.ToString(namesAndValues[i + 1]) ?? string.Empty));
            }
            return "?" + string.Join("&", pairs);
        }

        /// <summary>
        /// Serializes with Newtonsoft.Json's default settings as UTF-8 text with the
        /// application/json media type.
        /// </summary>
        static HttpContent Json(object model) =>
            new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");

        /// <summary>
        /// A status other than success throws SwaggerException carrying the server's message.
        /// </summary>
        async Task<T> SendAsync<T>(HttpMethod method, string route, HttpContent content = null)
        {
            var request = new HttpRequestMessage(method, _baseUrl + route) { Content = content };
            // The token is read afresh for each request, so a login or logout takes effect on the
            // very next call.
            var token = App.GetProperty<string>("token");
            if (token != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
            {
                // The body is read as bytes so the raw data can travel in the exception. It is
                // decoded as UTF-8 whatever charset the response names.
                var data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                var body = Encoding.UTF8.GetString(data);
                if (!response.IsSuccessStatusCode)
                {
                    string message = null;
                    try
                    {
                        // Web API errors put their text in Message and the token endpoint puts its
                        // text in error_description. A body that is not a JSON object throws
                        // JsonException here and leaves message null, so the HTTP reason phrase is
                        // used instead.
                        var error = JObject.Parse(body);
                        message = (string)(error["Message"] ?? error["error_description"]);
                    }
                    catch (JsonException)
                    {
                    }
                    throw new SwaggerException(message ?? response.ReasonPhrase, (int)response.StatusCode, data, null);
                }
                // An empty body gives default(T), which is null for the object calls. Any other
                // body must be JSON, so a string result such as the new version is expected as a
                // quoted JSON string.
                return body.Length == 0 ? default(T) : JsonConvert.DeserializeObject<T>(body);
            }
        }
    }
}
