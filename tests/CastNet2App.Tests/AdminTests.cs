/*
 * Drives the app as the "admin" user through the Run harness, tapping, typing, picking and
 * scanning, against the in-memory server. Each test then checks both the phone's screen text and
 * what the admin action left in the server's store, such as companies, shipped and active devices,
 * QR images and reboot requests.
 */
using System.IO;
using System.Linq;
using Xunit;
using ZXing;
using ZXing.Common;

namespace CastNet2App.Tests
{
    public class AdminTests
    {
        /// <summary>
        /// The same format the server's GetDeviceInfoUrl builds, with {0} the IMEI and {1} the
        /// device's activation code, so tests can predict scanned and decoded URLs.
        /// </summary>
        const string Url = "http://devinfo.example:81/update/devinfo.aspx?imei={0}&code={1}&";

        static Run Admin()
        {
            var run = new Run();
            run.Login("admin", "admin888", "==== 管理 ====");
            return run;
        }

        [Fact]
        public void OnlyTheSuperAdministratorSeesItsActions()
        {
            using (var run = Admin())
                Assert.Contains("[1] button 新建公司\n[2] button 发货\n[3] button 激活设备\n[4] button 输出二维码\n[5] button 重启设备\n[6] button 退出", run.Phone.Screen);
            using (var run = new Run())
            {
                // Replaces the roles of the first seeded user, which the login below uses, so it
                // lacks role 100 and only the activate and logout buttons remain.
                run.Store.Users[0].Roles = new() { 101 };
                run.Login("admin", "admin888", "==== 管理 ====");
                Assert.EndsWith("==== 管理 ====\n[1] button 激活设备\n[2] button 退出\n", run.Phone.Screen);
            }
        }

        [Fact]
        public void CreatedCompanyCanBeChosenAndNamesMustBeNewAndGiven()
        {
            using var run = Admin();
            run.Do("tap 1");
            run.Wait("==== 新建公司 ====");
            // The name is still empty, so the server's first check refuses it before the type is
            // looked at.
            run.Do("pick 2 0", "tap 4");
            run.Wait("公司名称不能为空", true);
            run.Do("type 1 东方压铸", "tap 4");
            run.Wait("公司名称已存在", true);
            run.Do("type 1 佛山精密", "type 3 0757-1234", "tap 4");
            run.Wait("==== 管理 ====");
            Assert.Contains("添加成功", run.Output);
            // The type was picked at index 0 and is stored as 1; the server accepts only types 1
            // and 2.
            Assert.Equal(1, (int)run.Store.Companies.Single(c => c.Name == "佛山精密").Type);
            run.Do("tap 3");
            // The new company takes the next Id after the highest, so it is listed third among the
            // companies.
            run.Wait("(0 华南设备 | 1 东方压铸 | 2 佛山精密)");
        }

        [Fact]
        public void ShippingChecksThePrintedCodeAgainstTheFirstScan()
        {
            using var run = Admin();
            run.Do("tap 2");
            run.Wait("第一步");
            // An IMEI the store does not have is refused, and the flow stays on step one.
            run.Do("scan 867223027124899");
            run.Wait("设备不存在", true);
            run.Do("scan 867223027124891");
            run.Wait(string.Format(Url, "867223027124891", "P3X8D1"));
            // The second scan must name the same device as the first; any other text gives the
            // mismatch message.
            run.Do("scan anything");
            run.Wait("两次扫描设备不一致", true);
            run.Do("tap 1");
            run.Wait("第三步");
            run.Do("scan " + string.Format(Url, "867223027124891", "P3X8D1"));
            run.Wait("P3X8D1\n[1] picker 公司");
            run.Do("scan 867223027124890", "pick 1 1", "tap 2");
            run.Wait("==== 管理 ====");
            Assert.Contains("发货成功", run.Output);
            // ShippedTo takes the company id sent with PutShipped, here 2.
            Assert.Equal(2, run.Store.Device("867223027124891").ShippedTo);
        }

        [Fact]
        public void ActivatedDeviceJoinsTheChosenCompany()
        {
            using var run = Admin();
            run.DoFailing("GetActiveViewModel", "tap 3");
            run.Do("back", "tap 3");
            run.Wait("[5] button 激活");
            run.Do("tap 5");
            // Nothing is picked yet, so no device is found and the server refuses.
            run.Wait("请选择要激活的设备", true);
            run.Do("pick 1 1", "pick 2 1", "type 3 压铸机5号", "type 4 三车间", "tap 5");
            run.Wait("==== 管理 ====");
            Assert.Contains("激活成功", run.Output);
            var device = run.Store.Device("867223027124891");
            Assert.True(device.Active && device.CompanyId == 2 && device.WorkShop == "三车间");
        }

        [Fact]
        public void QRImagesDecodeToEachDevicesInfoUrl()
        {
            using var run = Admin();
            run.DoFailing("GetDeviceQRViewModel", "tap 4");
            run.Do("tap 4");
            run.Wait("输出二维码图片成功", true);
            foreach (var device in run.Store.Devices)
            {
                var bmp = File.ReadAllBytes(Path.Combine(run.QrFolder, device.IMEI + ".bmp"));
                // The first 54 bytes are the BMP headers (a 14-byte file header and a 40-byte info
                // header); the rest is read as 200×200 four-byte pixels.
                var source = new RGBLuminanceSource(bmp.Skip(54).ToArray(), 200, 200, RGBLuminanceSource.BitmapFormat.BGRA32);
                var text = new ZXing.QrCode.QRCodeReader().decode(new BinaryBitmap(new HybridBinarizer(source))).Text;
                Assert.Equal(string.Format(Url, device.IMEI, device.Code), text);
            }
        }

        [Fact]
        public void RebootReachesTheServer()
        {
            using var run = Admin();
            run.Do("tap 5");
            run.Wait("[2] button 重启");
            run.Do("type 1 867223027124891", "tap 2");
            run.Wait("==== 管理 ====");
            // The server records a reboot only for an IMEI it knows.
            Assert.Equal(new[] { "867223027124891" }, run.Store.Reboots);
        }
    }
}
