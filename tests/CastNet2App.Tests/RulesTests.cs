/*
 * Checks two things without the UI: how the API client handles tokens and server errors, and how
 * the production view model formats its totals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CastNet2App.ViewModels.Manufacturer;
using CastNet2App.WebApi;
using Xunit;

namespace CastNet2App.Tests
{
    public class RulesTests
    {
        [Fact]
        public void ClientSendsTheTokenCarriesServerMessagesAndDropsTheTokenOnLogout()
        {
            using var run = new Run();
            run.Login("admin", "admin888", "==== 管理 ====");
            // Wait wraps the client's SwaggerException in an AggregateException. The exception
            // carries the server's message and its 400 status.
            var error = Assert.Throws<AggregateException>(() => ApiClient.Default.SuperAdministrators_PutShippedAsync("867223027124890", "BAD", 1).Wait());
            var swagger = Assert.IsType<SwaggerException>(error.InnerException);
            Assert.Equal(("设备不存在或激活码不正确。", 400), (swagger.Message, swagger.StatusCode));
            ApiClient.Default.Account_LogoutAsync().Wait();
            error = Assert.Throws<AggregateException>(() => ApiClient.Default.Account_GetUserInfoAsync().Wait());
            // After logout the client no longer sends a valid token, so the next call gets 401.
            Assert.Equal(401, ((SwaggerException)error.InnerException).StatusCode);
        }

        [Fact]
        public void TotalsAreShownInTenThousandsAboveTenThousand()
        {
            var model = new RootProduceViewModel(null, null);
            model.ListSeries = new ObservableCollection<StatisticsDataViewModel> { new StatisticsDataViewModel { Points = new List<XLabs.Forms.Charting.Controls.SeriesPoint>
                { new() { Value = 3000 }, new() { Value = 5000 }, new() { Value = 4000 } } } };
            // The three points sum to 12000 and show as 1.20 万, the bar value shows the first
            // point, and 12000 / 3 gives 4000.00.
            model.OnCalcTotalValue();
            Assert.Equal(("1.20 万", "3000", "4000.00"), (model.ValueTotal, model.ValueTotalBar, model.ValueTotalAvg));
            model.ListSeries[0].Points = new() { new() { Value = 10000 } };
            model.OnCalcTotalValue();
            // A total of exactly 10000 stays as a plain number, so only totals above it switch to
            // 万.
            Assert.Equal("10000", model.ValueTotal);
        }
    }
}
