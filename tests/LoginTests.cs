/*
 * Drives the account scene through Session commands (type, click, wait, network on and off). It
 * checks the describe label, which pages are active, PlayerPrefs, and private fields and methods
 * of RegisterSceneController and CS.UI.Login reached by reflection. Login starts a session,
 * optionally writes an encoded saved account into PlayerPrefs before the Login scene loads, and
 * waits six seconds so the input page is up. Each login these tests make is expected to come back
 * refused, so they check which message the label shows and what the prefs keep afterwards. A7
 * instead opens the separate local login popup and records the links it opens.
 */
using System.Collections.Generic;
using System.Reflection;
using CS.Logic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The account scene against the account server stand-in, which always refuses.</summary>
    public class LoginTests
    {
        /// <summary>
        /// Paths are built by plain concatenation, so the trailing slash is needed before each
        /// child name.
        /// </summary>
        const string Page = "Login/Panel/";

        static Session Login(bool savedAccount)
        {
            var s = new Session();
            if (savedAccount)
            {
                var code = new Code();
                // The pref is written after the session exists and before the scene command, so
                // the scene finds it when it starts. The text goes through StringToTwo and then
                // StringToHexadecimal, which is the form the scene reads back.
                PlayerPrefs.SetString("account", code.StringToHexadecimal(code.StringToTwo("bob_my_secret")));
            }
            // Six seconds: A4 shows the panel still inactive at three seconds and the input page
            // open at six.
            return s.Do("scene Login", "wait 6");
        }

        [Fact]
        public void A3_LoginIsPostedAndRefused_OfflineSaysNoNetwork()
        {
            using (Session s = Login(false))
            {
                s.Do("type " + Page + "InputUser/InputAccount bob", "type " + Page + "InputUser/InputPassword secret",
                    "click " + Page + "InputUser/ButtonRegisters", "frames 2");
                // Two frames let the refused reply reach the label; the refusal also leaves no
                // account saved in the prefs.
                Assert.Equal("账号或密码错误", s.Label(Page + "LabelDescribe"));
                Assert.False(PlayerPrefs.HasKey("account"));
                // Offline, the click is answered in the same step by the no-network message, with
                // no frames waited.
                s.Do("network off", "click " + Page + "InputUser/ButtonRegisters");
                Assert.Equal("当前网络不可用", s.Label(Page + "LabelDescribe"));
                // Back online the same click posts again, and the refusal replaces the offline
                // message.
                s.Do("network on", "click " + Page + "InputUser/ButtonRegisters", "frames 2");
                Assert.Equal("账号或密码错误", s.Label(Page + "LabelDescribe"));
            }
        }

        [Fact]
        public void A4_WithoutSavedAccountTheAccountPageOpensAfterTheTween()
        {
            using (var s = new Session())
            {
                s.Do("scene Login", "wait 3");
                Assert.False(s.Active("Login/Panel"));
                s.Do("wait 3");
                Assert.True(s.Active(Page + "InputUser"));
                Assert.False(s.Active(Page + "VerifyCode"));
            }
        }

        [Fact]
        public void A4_ASavedAccountLogsInByItselfAndIsRefused()
        {
            using (Session s = Login(true))
            {
                // By the time Login returns, the automatic login with the saved account has
                // already been refused and the input page is left open.
                Assert.Equal("账号或密码错误", s.Label(Page + "LabelDescribe"));
                Assert.True(s.Active(Page + "InputUser"));
                // The password is all that follows the account's underscore.
                var login = Object.FindObjectOfType<RegisterSceneController>();
                // Worked case: the saved text bob_my_secret gives my_secret, so only the first
                // underscore splits and later ones stay in the password.
                Assert.Equal("my_secret", typeof(RegisterSceneController).GetField("password", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(login));
            }
        }

        [Fact]
        public void A5_PhoneVerification()
        {
            using (Session s = Login(false))
            {
                // The page the server opens when an account needs its phone bound.
                s.Find(Page + "InputUser").SetActive(false);
                // Shown by hand here, with the input page hidden as the server would leave it.
                s.Find(Page + "VerifyCode").SetActive(true);
                string v = Page + "VerifyCode/";
                s.Do("click " + v + "ButtonConfirm");
                Assert.Equal("电话号码不能为空", s.Label(Page + "LabelDescribe"));
                // 12345678901 has eleven digits and is still refused as badly formed, while
                // 13912345678 passes below, so the check is on more than length.
                s.Do("type " + v + "InputTel 12345678901", "click " + v + "ButtonGetVerify");
                Assert.Equal("手机格式不对", s.Label(Page + "LabelDescribe"));
                s.Do("type " + v + "InputTel 13912345678", "click " + v + "ButtonConfirm");
                Assert.Equal("验证码不能为空", s.Label(Page + "LabelDescribe"));
                s.Do("click " + v + "ButtonGetVerify", "frames 2");
                // Two frames after the request the countdown label already reads 59s.
                Assert.Equal("59s", s.Label(v + "ButtonGetVerify/Back/LabelTime"));
                Assert.NotEqual(string.Empty, s.Label(Page + "LabelDescribe"));
                // Any code sent here is expected to get the timeout answer.
                s.Do("type " + v + "InputVerift 1234", "click " + v + "ButtonConfirm", "frames 2");
                Assert.Equal("验证码超时", s.Label(Page + "LabelDescribe"));
                // After the sixty-second countdown the time label is cleared and the button's
                // front is shown again, so it can be pressed.
                s.Do("wait 60");
                Assert.Equal(string.Empty, s.Label(v + "ButtonGetVerify/Back/LabelTime"));
                Assert.True(s.Active(v + "ButtonGetVerify/Front"));
                // A reply naming the account's phone: the page shows it masked and keeps the number to send.
                typeof(RegisterSceneController).GetMethod("RegisterStatus", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(s.Find("Login").GetComponent<RegisterSceneController>(), new object[] { "3", "", "13912345678", s.Find(Page + "LabelDescribe").GetComponent<UILabel>() });
                // Masking keeps the first two and last four digits with four stars between:
                // 13912345678 becomes 13****5678, so the masked text is shorter than the number.
                Assert.Equal("13****5678", s.Find(v + "InputTel").GetComponent<UIInput>().value);
                // RegisterSceneController and CS.UI.Login sit on the same Login object, and the
                // reply reaches the latter's tel field unmasked.
                Assert.Equal("13912345678", typeof(CS.UI.Login).GetField("tel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s.Find("Login").GetComponent<CS.UI.Login>()));
            }
        }

        [Fact]
        public void A6_OfflineWithTheExpiredEndTimeTheServerGaveIsRefused()
        {
            using (Session s = Login(true))
            {
                // The refused login still left an EndTime pref from the server's reply, which the
                // offline start below judges.
                Assert.True(PlayerPrefs.HasKey("EndTime"));
                // Reloading the scene with the network off makes the saved account be judged by
                // that EndTime; three frames are enough for the message.
                s.Do("network off", "scene Login", "frames 3");
                Assert.Equal("激活码失效！！", s.Label(Page + "LabelDescribe"));
                // After the refusal the input page still opens once the opening wait has passed.
                s.Do("wait 6");
                Assert.True(s.Active(Page + "InputUser"));
            }
        }

        [Fact]
        public void A7_LocalLoginPopup()
        {
            var opened = new List<string>();
            using (var s = new Session())
            {
                // URLs go into the list instead of being opened, so the test can check them in
                // order.
                Player.OpenedUrl = opened.Add;
                const string box = "Login(Clone)/LoginBox/";
                // The prefab is instantiated as Login(Clone); Show opens the box and the Black
                // backdrop together.
                s.Do("open UIPref/Top/Login", "click Login(Clone)/Show");
                Assert.True(s.Active(box) && s.Active("Login(Clone)/Black"));
                // Enter with both fields empty raises Tip0.
                s.Do("click " + box + "Enter");
                Assert.True(s.Active(box + "Tip0"));
                // A wrong password for admin raises Tip1, not Tip0, so the two tips tell empty
                // input apart from a refused password.
                s.Do("click " + box + "Tip0/OK", "type " + box + "UserName admin", "type " + box + "Password 321", "click " + box + "Enter");
                Assert.False(s.Active(box + "Tip0"));
                Assert.True(s.Active(box + "Tip1"));
                // With 123 the login is accepted and the box and backdrop both close.
                s.Do("click " + box + "Tip1/OK", "type " + box + "Password 123", "click " + box + "Enter");
                Assert.False(s.Active(box) || s.Active("Login(Clone)/Black"));
                s.Do("click Login(Clone)/Show", "click " + box + "Register", "click " + box + "ForgetPWD");
                // Register and ForgetPWD each open one link through Player.OpenedUrl, in click
                // order.
                Assert.Equal(new[] { "http://www.baidu.com", "https://www.hao123.com" }, opened);
            }
        }
    }
}
