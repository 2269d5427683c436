/*
 * Checks login through the Run harness and the in-memory server: field validation, each role's
 * landing page, a forced password change, token persistence across restarts, the version gate and
 * reporting of unexpected errors.
 */
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Xunit;

namespace CastNet2App.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginPageEnablesLoginOnlyWithBothFields()
        {
            using var run = new Run();
            run.Wait("[3] button 登录 (disabled)");
            Assert.Contains("[1] entry 用户名: ", run.Phone.Screen);
            run.Do("type 1 admin");
            run.Wait("[3] button 登录 (disabled)");
            run.Do("type 2 secret");
            run.Wait("[3] button 登录\n");
            // Clearing the username turns the login button off again, so both fields must be
            // non-empty.
            run.Do("type 1");
            run.Wait("[3] button 登录 (disabled)");
        }

        [Fact]
        public void LoginLeadsEachRoleToItsRootPageAndRefusesAWrongPassword()
        {
            using var run = new Run();
            run.Login("dongfang", "wrong", "【错误】用户名或密码不正确。", true);
            run.Wait("[3] button 登录\n");
            run.Do("type 2 df2017", "tap 3");
            run.Wait("==== 云压铸 ====");
            Assert.Contains("【提示】本周日凌晨系统维护，届时暂停服务", run.Output);
            run.Do("tab 3", "tap 6");
            run.Login("admin", "admin888", "==== 管理 ====");
        }

        [Fact]
        public void ShortPasswordMustBeChangedBeforeGoingOn()
        {
            using var run = new Run();
            // The server asks for a change when the password has fewer than 6 characters; "1234"
            // has 4.
            run.Login("zhang", "1234", "entry 重复密码");
            Assert.Contains("密码过于简单", run.Output);
            run.Do("type 1 1234", "type 2 abc123", "type 3 abc124", "tap 4");
            run.Wait("新密码和确认密码不匹配", true);
            run.Do("type 3 abc123", "tap 4");
            run.Login("zhang", "abc123", "==== 云压铸 ====");
        }

        [Fact]
        public void SavedTokenLogsInAtStartUntilLogout()
        {
            using var run = new Run();
            run.Login("admin", "admin888", "==== 管理 ====");
            // The saved token logs the user in again without the login page.
            run.Restart();
            run.Wait("==== 管理 ====");
            run.DoFailing("Logout", "tap 6");
            run.Do("tap 6");
            run.Wait("button 登录");
            // A successful logout removes the token both from the server and from the saved
            // properties.
            Assert.Empty(run.Store.Tokens);
            Assert.DoesNotContain("token", File.ReadAllText(Path.Combine(run.Folder, "data", "properties.json")));
            run.Restart();
            run.Wait("button 登录");
            Assert.DoesNotContain("管理", run.Output);
        }

        [Fact]
        public void TooOldVersionOffersTheUpdateAndEnds()
        {
            using var run = new Run();
            run.Login("admin", "admin888", "==== 管理 ====");
            // Above the app's reported version, so GetNewVersion now returns the update URL.
            run.Store.MinimumVersion = "1.0.1";
            run.Restart();
            run.Wait("[确定/退出]", true);
            run.Do("accept");
            run.Wait("打开链接: http://update.example/castnet2app/latest.apk", true);
            run.Wait("版本过低", true);
            Assert.True(run.Phone.Ended);
        }

        [Fact]
        public void ErrorOfNoKnownKindIsReportedToTheServer()
        {
            using var run = new Run(server => server.Use((context, next) =>
                context.Request.Path.Value.EndsWith("/Token") ? context.Response.WriteAsync("<html>") : next()));
            run.Login("admin", "admin888", "【错误】发生未知错误", true);
            Assert.Contains("Unexpected character", Assert.Single(run.Store.Reports).Msg);
            run.Failing = "PutUnHandleException";
            run.Do("tap 3");
            run.Wait("[3] button 登录\n");
            // Three parts after splitting means the message was shown exactly twice, even though
            // reporting failed the second time.
            Assert.Equal(3, run.Output.Split("【错误】发生未知错误").Length);
        }
    }
}
