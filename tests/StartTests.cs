/*
 * Checks a fresh start: the licence gate shows its expired prompt under UI Root, and the host's
 * register command is refused with state 2, the same value RegisterProgram.GetRegister returns.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void A1_LicenceDateGateShowsExpiredPrompt()
        {
            using (var s = new Session())
            {
                Assert.True(s.Find("UI Root").activeSelf);
                Assert.Equal("授权失效，重新请输入授权码：", s.Label("UI Root/Prompt"));
            }
        }

        [Fact]
        public void A2_TheOnlyKeyTheCodeMakesIsJudgedExpired()
        {
            using (var s = new Session())
            {
                s.Do("register");
                Assert.Contains("register refused, state 2", s.Output.ToString());
                Assert.Equal(2, RegisterProgram.Instance.GetRegister());
            }
        }
    }
}
