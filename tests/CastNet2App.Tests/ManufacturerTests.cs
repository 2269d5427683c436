/*
 * UI tests that drive the manufacturer app through a scripted phone against an in-process server.
 * Each test logs in through the shared helper, sends tap, pick, type and scan commands, and waits
 * for screen text. Some tests first run a step against a failing endpoint in a throwaway run, so
 * the main run starts clean. The statistics test also adds middleware that counts data requests
 * and can replace their reply.
 */
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace CastNet2App.Tests
{
    public class ManufacturerTests
    {
        /// <summary>
        /// Any arrange delegate reaches the server before login, so middleware added there also
        /// sees the requests made during startup.
        /// </summary>
        static Run Manufacturer(System.Action<WebApplication> arrange = null)
        {
            var run = new Run(arrange);
            run.Login("dongfang", "df2017", "==== 云压铸 ====");
            return run;
        }

        [Fact]
        public void TabsFollowTheActiveItemAndSetTheTitle()
        {
            using var run = Manufacturer();
            // The asterisk marks the active tab, and the production tab is active right after
            // login.
            Assert.Contains("<tab 0> 生产*  <tab 1> 设备  <tab 2> 任务  <tab 3> 我的", run.Phone.Screen);
            run.Do("tab 1");
            run.Wait("==== 设备 ====\n<tab 0> 生产  <tab 1> 设备*");
            run.Do("tab 3");
            // The account tab sets an empty title, so only the two separators remain.
            run.Wait("====  ====\n<tab 0> 生产  <tab 1> 设备  <tab 2> 任务  <tab 3> 我的*");
            run.Do("tab 0");
            run.Wait("==== 云压铸 ====\n<tab 0> 生产*");
        }

        [Fact]
        public void TasksTabOpensBlank()
        {
            using var run = Manufacturer();
            run.Do("tab 2");
            run.Wait("==== 任务 ====\n<tab 0> 生产  <tab 1> 设备  <tab 2> 任务*  <tab 3> 我的\n");
            // Nothing is rendered below the tab bar on this tab, so the screen ends right after
            // it.
            Assert.EndsWith("任务*  <tab 3> 我的\n", run.Phone.Screen);
        }

        [Fact]
        public void StatisticsShowTotalsForTheRangeAndTheChosenBar()
        {
            // The statistics request fails during login. After the failure is cleared, tapping a
            // range still loads the totals.
            using (var failing = new Run())
            {
                failing.Failing = "Post_GetStatisticsViewModel";
                failing.Login("dongfang", "df2017", "【错误】服务器出错", true);
                failing.Failing = null;
                failing.Do("tap 2");
                failing.Wait("月模次\n2.57 万\n");
            }
            int requests = 0;
            string reply = null;
            // The middleware counts every request to the statistics data endpoint. When reply is
            // set, it answers with that text and does not call the real handler.
            using var run = Manufacturer(server => server.Use((context, next) =>
            {
                if (context.Request.Path.Value.EndsWith("Post_GetStatisticsDataViewModel"))
                {
                    requests++;
                    if (reply != null)
                        return context.Response.WriteAsync(reply);
                }
                return next();
            }));
            // The average 2528.57 times 7 is about 17,700, which matches the weekly total of 1.77
            // 万.
            run.Wait("周模次\n1.77 万\n日模次\n1200\n日均模次\n2528.57");
            // Picking another bar changes only the per-bar line. It keeps its value of 6000 when
            // the range changes below.
            run.Do("pick 7 6");
            run.Wait("日模次\n6000\n");
            run.Do("tap 2");
            run.Wait("[2] button 月 (选中)");
            run.Wait("月模次\n2.57 万\n日模次\n6000\n");
            run.Do("tap 3");
            run.Wait("年模次\n3.36 万\n月模次\n");
            run.Do("pick 4 1");
            run.Wait("[4] picker 班次: 早班");
            run.Wait("年模次\n1.80 万\n");
            int before = requests;
            // Picking the shift that is already selected must not send a new request, so the count
            // stays unchanged.
            run.Do("pick 4 1", "pick 5 0");
            run.Wait("年模次\n1.80 万\n");
            Assert.Equal(before, requests);
            // A series with no points and an empty list both give zero totals and a 0.00 average,
            // not an error.
            reply = "[{\"Points\":[]}]";
            run.Do("tap 2");
            run.Wait("月模次\n0\n日模次\n0\n日均模次\n0.00\n");
            reply = "[]";
            run.Do("tap 3");
            run.Wait("年模次\n0\n月模次\n0\n月均模次\n0.00\n");
        }

        [Fact]
        public void DevicesAreListedByWorkshop()
        {
            // Runs the failing device-list request on first opening the tab.
            using (var failing = Manufacturer())
                failing.DoFailing("GetDevicesViewModel", "tab 1");
            using var run = Manufacturer();
            run.Do("tab 1");
            run.Wait("[3] tile 压铸机1号\n[4] tile 压铸机2号\n[5] tile 压铸机3号\n[6] tile 添加设备");
            run.DoFailing("GetDevicesViewModel", "pick 1 1");
            run.Do("pick 1 2");
            run.Wait("[3] tile 压铸机2号\n[4] tile 添加设备");
            // Moving a device in the store appears only after the tap at index 2, which is the
            // pull to refresh row.
            run.Store.Device("867223027124894").WorkShop = "二车间";
            run.Do("tap 2");
            run.Wait("[3] tile 压铸机2号\n[4] tile 压铸机3号\n[5] tile 添加设备");
            Assert.Contains("CastNet2App.Resources.device_add.png", typeof(App).Assembly.GetManifestResourceNames());
        }

        [Fact]
        public void ScannedDeviceIsAddedToTheWorkshop()
        {
            using var run = Manufacturer();
            run.Do("tab 1");
            run.Wait("[6] tile 添加设备");
            run.Do("tap 6", "scan not a device code");
            run.Wait("无法识别设备二维码", true);
            run.Wait("[6] tile 添加设备");
            run.Do("tap 6", "scan http://devinfo.example:81/update/devinfo.aspx?imei=867223027124890&code=WRONG&");
            run.Wait("设备不存在或激活码不正确", true);
            run.Wait("[6] tile 添加设备");
            // The workshop filter chosen here fills in the workshop field of the add form.
            run.Do("pick 1 1");
            run.Wait("[5] tile 添加设备");
            run.Do("tap 5", "scan http://devinfo.example:81/update/devinfo.aspx?imei=867223027124890&code=K7Q2M9&");
            run.Wait("867223027124890\n华南设备\n[1] entry 车间: 一车间\n[2] entry 设备名称: \n[3] button 添加 (disabled)");
            run.Do("type 1 三车间", "type 2 压铸机6号");
            run.Wait("[3] button 添加\n");
            // Clearing the workshop disables the add button again, so both entries are required.
            run.Do("type 1 ");
            run.Wait("[3] button 添加 (disabled)");
            run.Do("type 1 三车间", "tap 3");
            // After adding, the new workshop shows up in the picker and is selected.
            run.Wait("[1] picker 车间: 三车间   (0 全部 | 1 三车间 | 2 一车间 | 3 二车间)\n[2] pull to refresh\n[3] tile 压铸机6号\n[4] tile 添加设备");
        }

        [Fact]
        public void AccountShowsTheCompanyAndLeadsToPasswordAndLogout()
        {
            using var run = Manufacturer();
            run.Do("tab 3");
            run.Wait("东方压铸\n[1] cell 注册时间 2016/05/20 \n[2] cell 剩余");
            Assert.Contains("[3] cell 账号正常   接入 3/4 ", run.Phone.Screen);
            run.Do("tap 5");
            run.Wait("[1] entry 原始密码");
            run.Do("tap 5");
            run.Wait("[6] cell 退出");
            // When logout fails, the user stays on this page. Only a successful logout returns to
            // login and clears the stored tokens.
            run.DoFailing("Logout", "tap 6");
            run.Do("tap 6");
            run.Wait("button 登录");
            Assert.Empty(run.Store.Tokens);
        }
    }
}
