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
            run.Do("type 1");
            run.Wait("[3] button 登录 (disabled)");
        }
    }
}
