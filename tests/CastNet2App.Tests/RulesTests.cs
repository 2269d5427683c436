using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using CastNet2App.ViewModels.Manufacturer;
using CastNet2App.WebApi;
using Xunit;

namespace CastNet2App.Tests
{
    public class RulesTests
    {
        static HttpClient Client(Run run, string user, string password)
        {
            var http = new HttpClient { BaseAddress = new Uri(run.Server.Urls.First() + "/Main/api/") };
            var reply = http.PostAsync("../Token", new FormUrlEncodedContent(new Dictionary<string, string>
                { ["grant_type"] = "password", ["username"] = user, ["password"] = password })).Result;
            var token = System.Text.Json.JsonDocument.Parse(reply.Content.ReadAsStringAsync().Result).RootElement.GetProperty("access_token").GetString();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return http;
        }

        static (HttpStatusCode, string) Send(HttpClient http, HttpMethod method, string route, string json = null)
        {
            var reply = http.SendAsync(new HttpRequestMessage(method, route)
            { Content = json == null ? null : new StringContent(json, Encoding.UTF8, "application/json") }).Result;
            return (reply.StatusCode, reply.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void ClientSendsTheTokenCarriesServerMessagesAndDropsTheTokenOnLogout()
        {
            using var run = new Run();
            run.Login("admin", "admin888", "==== 管理 ====");
            var error = Assert.Throws<AggregateException>(() => ApiClient.Default.SuperAdministrators_PutShippedAsync("867223027124890", "BAD", 1).Wait());
            var swagger = Assert.IsType<SwaggerException>(error.InnerException);
            Assert.Equal(("设备不存在或激活码不正确。", 400), (swagger.Message, swagger.StatusCode));
            ApiClient.Default.Account_LogoutAsync().Wait();
            error = Assert.Throws<AggregateException>(() => ApiClient.Default.Account_GetUserInfoAsync().Wait());
            Assert.Equal(401, ((SwaggerException)error.InnerException).StatusCode);
        }

        [Fact]
        public void PasswordChangeNeedsTheOldPasswordAndSixCharacters()
        {
            using var run = new Run();
            var http = Client(run, "zhang", "1234");
            Assert.Equal((HttpStatusCode.BadRequest, "{\"Message\":\"原始密码不正确。\"}"),
                Send(http, HttpMethod.Post, "Account/ChangePassword", "{\"OldPassword\":\"x\",\"NewPassword\":\"abcdef\",\"ConfirmPassword\":\"abcdef\"}"));
            Assert.Equal((HttpStatusCode.BadRequest, "{\"Message\":\"新密码至少需要6个字符。\"}"),
                Send(http, HttpMethod.Post, "Account/ChangePassword", "{\"OldPassword\":\"1234\",\"NewPassword\":\"abcde\",\"ConfirmPassword\":\"abcde\"}"));
            Assert.Equal("1234", run.Store.Users.Single(u => u.UserName == "zhang").Password);
        }

        [Fact]
        public void ServerRefusesWhatTheCallerMayNotDo()
        {
            using var run = new Run();
            var manufacturer = Client(run, "dongfang", "df2017");
            Assert.Equal(HttpStatusCode.Forbidden, Send(manufacturer, HttpMethod.Get, "SuperAdministrators/GetDeviceQRViewModel").Item1);
            Assert.Equal(HttpStatusCode.Unauthorized, Send(new HttpClient(), HttpMethod.Get, manufacturer.BaseAddress + "Account/GetUserInfo").Item1);
            var active = "{\"Iemi\":\"867223027124892\",\"CompanyId\":-1,\"EquipmentName\":\"a\",\"WorkShop\":\"b\"}";
            Assert.Contains("设备已激活", Send(manufacturer, HttpMethod.Put, "Device/PutActive", active).Item2);
            Assert.Equal(HttpStatusCode.OK, Send(manufacturer, HttpMethod.Put, "Device/PutActive", active.Replace("892", "890")).Item1);
            Assert.Contains("接入设备已达上限", Send(manufacturer, HttpMethod.Put, "Device/PutActive", active.Replace("892", "891")).Item2);
            Assert.Contains("设备不存在", Send(Client(run, "admin", "admin888"), HttpMethod.Get, "SuperAdministrators/GetDeviceInfoUrl?imei=1").Item2);
        }

        [Fact]
        public void SeriesHaveAPointPerDayOrMonthAndFollowTheFilters()
        {
            using var run = new Run();
            var shots = run.Store.Shots;
            Assert.Equal(new[] { 7, 30, 12 }, new[] { 2, 1, 0 }.Select(type => Points(shots, new global::Server.Filter(null, null, 0, type)).Length));
            var week = Points(shots, new global::Server.Filter("M-101", "", 1, 2));
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 3100, 3200 }, week.Select(p => (int)(double)p.GetType().GetProperty("Value").GetValue(p)));
            var http = Client(run, "dongfang", "df2017");
            Assert.Contains("\"ListDevices\":[{\"IMEI\":\"867223027124893\"", Send(http, HttpMethod.Get, "Device/GetDevicesViewModel?workshop=二车间").Item2);
        }

        static object[] Points(List<global::Server.Shot> shots, global::Server.Filter filter)
        {
            var series = global::Server.Program.Series(shots, filter)[0];
            return (object[])series.GetType().GetProperty("Points").GetValue(series);
        }

        [Fact]
        public void TotalsAreShownInTenThousandsAboveTenThousand()
        {
            var model = new RootProduceViewModel(null, null);
            model.ListSeries = new ObservableCollection<StatisticsDataViewModel> { new StatisticsDataViewModel { Points = new List<XLabs.Forms.Charting.Controls.SeriesPoint>
                { new() { Value = 3000 }, new() { Value = 5000 }, new() { Value = 4000 } } } };
            model.OnCalcTotalValue();
            Assert.Equal(("1.20 万", "3000", "4000.00"), (model.ValueTotal, model.ValueTotalBar, model.ValueTotalAvg));
            model.ListSeries[0].Points = new() { new() { Value = 10000 } };
            model.OnCalcTotalValue();
            Assert.Equal("10000", model.ValueTotal);
        }
    }
}
