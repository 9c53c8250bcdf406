/*
 * Drives login and phone verification against a server, with a fallback to a locally stored end
 * date. Login, Verify and Resend each post a WWWForm through Communication, which runs the request
 * alongside Timeout and passes the reply id to RegisterStatus, while Timeout falls back to
 * LocalVerify. Results reach the UI only through the four events, so listeners must subscribe
 * before AutoRegister runs. The account and password kept by Login are reused by Verify and Resend
 * and saved on success, encoded through Code into PlayerPrefs.
 */
using CS.UI;
using LitJson;
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace CS.Logic
{
    public class RegisterSceneController : MonoBehaviour
    {
        public event HandlerIE showRegister;//账号隔面
        public event HandlerStr showVerify;//验证码界面
        public event Handler Done;//状态回调
        public event HandlerIE Register;//注册成功

        private string key;
        private string videoKey;
        private string userUrl; //--用户登录
        private string verifyUrl;//--验证
        private string resendUrl;//--重新获取验证码
        private int overTime;   //连接超时时间

        private Code code;

        private string account; //--账号
        private string password;//--密码
        /// <summary>
        /// Set only on the auto-login path; showReg shows the register page only while this is true
        /// and then clears it, so that happens at most once per auto-login.
        /// </summary>
        private bool auto;   //---自动登录

        private bool textError;

        private string accountKey; //---保存账户信息key
        private string endTime;    //---激活时间key

        private static System.Collections.Generic.Dictionary<string, int> cx;

        public RegisterSceneController()
        { }

        private void Awake()
        {
            code = new Code();

            overTime = ConfigData.instance.GetInt("time", "timeout");

            accountKey = "account";
            endTime = "EndTime";

            key = SystemInfo.deviceUniqueIdentifier;

            videoKey = SystemInfo.graphicsDeviceID.ToString();

            userUrl = ConfigData.instance.GetString("url", "user");
            verifyUrl = ConfigData.instance.GetString("url", "verify");

            resendUrl = ConfigData.instance.GetString("url", "resend");
        }

        /// <summary>
        /// Tries a silent login from stored credentials when online, or the stored end date when
        /// offline; with no stored account it only raises showRegister.
        /// </summary>
        public void AutoRegister(UILabel label)
        {
            if (UserExist(accountKey))//存在账户信息
            {
                // Network returns true when there is no connection, so the negation selects the
                // online branch.
                if (!Network(null))//有网络
                {
                    string account = string.Empty;
                    string password = string.Empty;

                    try
                    {
                        string account_local = ReadUserInfo(accountKey);
                        // Splits at the first underscore only, so a stored "tom_a_b" gives account
                        // "tom" and password "a_b"; text with no underscore yields one element,
                        // and the index below throws into the catch.
                        string[] account_password = account_local.Split(new char[] { '_' }, 2);

                        account = account_password[0];
                        password = account_password[1];
                    }
                    catch
                    {
                            textError = true;

                            if (showRegister != null)
                            {
                                StartCoroutine(showRegister());
                            }
                        return;
                    }
                    

                    auto = true;

                    Login(account, password, label);
                }
                else//没有网络     判断时间是否正确
                {
                    LocalVerify(label);                  
                }
            }
            else//不存在
            {
                if (showRegister != null)
                {
                    StartCoroutine(showRegister());
                }
            }
        }

        /// <summary>
        /// Stores the credentials before sending, because Verify and Resend reuse this account and
        /// RegisterStatus saves both on success; when offline it returns at once, after Network has
        /// fired Done.
        /// </summary>
        public void Login(string account,string password,UILabel label)
        {
            if (Network(label))
                return;

            print("用户：" + account);

            WWWForm wf = new WWWForm();

            wf.AddField("username", account);
            wf.AddField("password", password);
            wf.AddField("cpu_code", key);
            wf.AddField("video_code", videoKey);

            this.account = account;
            this.password = password;

            StartCoroutine(Communication(wf, userUrl, label));
        }

        /// <summary>
        /// Sends the account kept from the last Login call rather than a parameter, so it relies on
        /// Login having run first.
        /// </summary>
        public void Verify(string code, string tel, UILabel label)
        {
            if (Network(label))
                return;

            WWWForm wf = new WWWForm();

            wf.AddField("username", account);
            wf.AddField("code", code);
            wf.AddField("cpu_code", key);
            wf.AddField("video_code", videoKey);
            wf.AddField("tel", tel);

            StartCoroutine(Communication(wf, verifyUrl, label));
        }

        public void Resend(UILabel label, string tel)
        {
            if (Network(label))
                return;

            WWWForm wf = new WWWForm();

            wf.AddField("username", account);
            wf.AddField("tel", tel);

            StartCoroutine(Communication(wf, resendUrl, label));
        }

        /// <summary>
        /// Shows a waiting message, posts the form and starts Timeout alongside it; whichever
        /// finishes first decides the outcome, since a completed reply stops Timeout and Timeout
        /// stops all coroutines here.
        /// </summary>
        private IEnumerator Communication(WWWForm wf,string url,UILabel label)
        {
            label.text = "连接中请稍后...";

            WWW www = new WWW(url, wf);

            // Started by name so that the StopCoroutine("Timeout") call below can stop it.
            StartCoroutine("Timeout", label);

            yield return www;

            if (www.error != null)
            {
                label.text = www.error;
            }
            else if (www.isDone)
            {
                StopCoroutine("Timeout");

                string tel = string.Empty;

                JsonData json = null;
                string id;
                string msg;

                try
                {
                    // Drops the first three bytes before decoding; a body shorter than three bytes
                    // makes the count negative, which throws and ends in the catch.
                    string telText = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);

                    json = JsonMapper.ToObject(telText);

                    // Fields are read in order and any missing one throws, so a reply lacking tel,
                    // uid or endtime is handled as id "-1" even when id and msg were present;
                    // endtime is saved only when all the others were found.
                    id = json["id"].ToString();
                    msg = json["msg"].ToString();
                    tel = json["tel"].ToString();
                    UserData.uid = json["uid"].ToString();

                    WriteUserInfo(endTime, json["endtime"].ToString());
                }
                catch
                {
                    id = "-1";
                    msg = string.Empty;
                    UserData.uid = string.Empty;
                }

                RegisterStatus(id, msg, tel, label);
            }
        }

        /// <summary>
        /// Waits overTime seconds in one-second steps (none when overTime is zero or less), then
        /// cancels the pending request with every other coroutine on this component and falls back
        /// to the stored end date.
        /// </summary>
        private IEnumerator Timeout(UILabel label)
        {
            int sum = overTime;
            while(sum > 0)
            {
                sum--;
                yield return new WaitForSeconds(1);
            }

            StopAllCoroutines();

            bool bol= LocalVerify(label);//验证信息

            if (!bol)//过期或没有信息
            {
                showReg();

                label.text = "登录超时请稍后重试";
            }

            if (Done != null)
            {
                Done();
            }
        }

        private void showReg()
        {
            if (auto && showRegister != null)
            {
                auto = false; //---结束验证资格

                StartCoroutine(showRegister());
            }
        }
        #region 状态判断
        /// <summary>
        /// Maps the reply id to a UI outcome; Done fires first so the screen accepts input again
        /// before any page change, and unknown ids fall to the default message.
        /// </summary>
        private void RegisterStatus(string id,string msg,string tel,UILabel label)
        {

			if (Done != null)
            {
                Done();
            }

            print("当前状态"+id);

            switch(id)
            {
                case "0": //--------账号不存在
                case "2": //-------账号密码错误
                case "5": //--------该账户已存在
                case "7": //--------账号二次登录
                case "8": //--------账号过期
                case "9": //--------验证码过期

                    showReg();

                    label.text = msg;

                    // Only an expired account ("8") also wipes the stored credentials and end
                    // date, so the next AutoRegister finds nothing and shows the register page.
                    if (string.Compare(id, "8") == 0)
                    {
                        DeleteUser(accountKey);
                        DeleteUser(endTime);
                    }

                    break;
                case "1": //----------账户密码正确,不用验证码登录
                case "4": //----------绑定成功

                    // Saved as account, underscore, password, e.g. "tom" and "pw" become "tom_pw",
                    // the form AutoRegister splits; for "4" these are the values from the last
                    // Login.
                    WriteUserInfo(accountKey,account+'_'+password);

                    label.text = msg;

					if (Register != null)
					{
						StartCoroutine(Register());  //-----进入开场动画
					}                 
                    break;
                case "3": //----------账号密码正确。需要绑定验证
                case "10": //-----登录验证放过     
 
				    if (showVerify != null)
				    {
						showVerify(tel);
				    }
                    showReg();
                    label.text = msg;
                    break;
                case "6": //-----验证码错误
                    label.text = "验证码超时";
                    break;
                case "-1": //-----重新获取验证码
                    showReg();
                    label.text = "重新获取成功";
                    break;
                case "11":
                    label.text = msg; //----绑定错误
                    break;
                default: //------访问超时
                    showReg();
                    label.text = "服务器出错";
                    break;
            }
        }
        #endregion
        #region 验证信息
        /// <summary>
        /// Returns true only when an end date is stored, parses, and today lies strictly between
        /// the fixed lower bound and that date; a parse failure or an expired date raises
        /// showRegister and returns false, and no stored date returns false silently.
        /// </summary>
        private bool LocalVerify(UILabel label)
        { //第一步判断是否存在激活时间    第二步判断是否能读取   第三步读取    第四步判断正确
            if (UserExist(endTime))
            {
                //获取时间
                long EndTime = 0;

                try
                {
                    // Joins the dash-separated parts into one number; when the stored text is a
                    // yyyy-MM-dd date this gives the same yyyyMMdd form as today's value below, so
                    // numeric comparison follows date order.
                    string[] str = ReadUserInfo(endTime).Split('-');

                    string mini = string.Empty;

                    foreach (string time in str)
                    {
                        mini += time;
                    }

                    EndTime = long.Parse(mini);
                }
                catch
                {
                    if (showRegister != null)
                    {
                        StartCoroutine(showRegister());
                    }

                    return false;//异常
                }
                //判断时间
                long NewTime = long.Parse(System.DateTime.Now.ToString("yyyyMMdd"));

                if (NewTime > 20170312 && NewTime < EndTime)// 应该使用
                {
                    if (Register != null)
                    {
                        StartCoroutine(Register()); //进入下一个场景
                    }
                    return true;
                }
                else//无网情况下显示账户验证码界面
                {
                    if (showRegister != null)
                    {
						
						StartCoroutine(showRegister());
                    }

                    label.text = "激活码失效！！";
                }
            }       
            return false;
        }
        #endregion
        #region 判断网络
        /// <summary>
        /// Returns true when the device has no connection; it then writes the label when one is
        /// given and fires Done, so callers can simply return.
        /// </summary>
        private bool Network(UILabel label = null)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                if (label != null)
                {
                    label.text = "当前网络不可用";
                }
                if (Done != null)
                {
                    Done();
                }
                return true;
            }
            return false;
        }
        #endregion
        #region 本地信息
        public void WriteUserInfo(string key,string text)
        {
            PlayerPrefs.SetString(key, Encode(text));
        }

        public string ReadUserInfo(string key)
        {
            return Decode(PlayerPrefs.GetString(key));
        }

        public bool UserExist(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public void DeleteUser(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        /// <summary>
        /// Applies HexadecimalToString then TwoToString, the reverse order of the two steps in
        /// Encode.
        /// </summary>
        private string Decode(string key)
        {
            return code.TwoToString(code.HexadecimalToString(key));
        }

        private string Encode(string key)
        {
            return code.StringToHexadecimal(code.StringToTwo(key));
        }
        #endregion
    }
}
