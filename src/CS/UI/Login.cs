/*
 * Runs the login screen: it looks up its UI children, subscribes to the RegisterSceneController
 * events in Start before calling AutoRegister, and forwards button presses to Login, Verify and
 * Resend with labelDescribe as the status label. The isDone flag blocks repeated submissions until
 * the controller raises Done. The verify page opens through showVerify, a resend countdown gates
 * the get-code button, and a successful login plays the opening tween backward and loads the
 * CheckUpdates scene.
 */
using CS.Logic;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace CS.UI
{
    public class Login : MonoBehaviour
    {
        public RegisterSceneController register;

        //---------账号--------
        private UIInput inputAccount;
        private UIInput inputPassword;
        private GameObject buttonRegisters;

        //----------验证--------
        private UIInput inputVerify;
        private UIInput inputTel;
        private GameObject buttonConfirm;
        private GameObject buttonGetVerify;
        private UILabel LabelTime;//获取验证码倒计时
        private GameObject front;//正面按钮
        private GameObject back;//反面按钮

        //----------页面描述--------
        private UILabel labelDescribe;
        private UILabel lebelVerify;

        //----------页面切换------------
        private GameObject panel;
        private GameObject registerPage;
        private GameObject verifyPage;

        //----------重发验证状态---------
        private bool isGetCode;
        /// <summary>
        /// Set on each submit and cleared only by the controller's Done event or a failed input
        /// check, so a press while a request is pending is ignored.
        /// </summary>
        private bool isDone;
        private int GetCodeTime;//验证码倒计时时间

        //-------开屏动画----------
        private UIPlayTween tween;

        //---------临时tel-------------
        private string tel;

        public Login()
        { }

        private void Awake()
        {
            GetCodeTime = ConfigData.instance.GetInt("time", "code");

            tel = string.Empty;

            Initialize();       
        }
        /// <summary>
        /// Handlers are attached before AutoRegister because that call can raise showRegister or
        /// Register at once.
        /// </summary>
        private IEnumerator Start()
        {
            register.showRegister += ShowRegister;
            register.showVerify += ShowVerify;
            register.Done += Done;
            register.Register += Register;

            register.AutoRegister(labelDescribe);

            tween.Play(true);

            yield return new WaitForSeconds(3);
        }

        private void OnButtonRegister(GameObject target)
        {
            print("登录");

            if (isDone)
                return;

            isDone = true;

            register.Login(inputAccount.value, inputPassword.value, labelDescribe);
        }

        private void OnButtonConfirm(GameObject target)
        {
            print("确定");

            if (isDone)
                return;

            isDone = true;

            // On a failed check isDone is reset here, since no request is sent and Done will not
            // fire.
            if (tel == string.Empty)
            {
                labelDescribe.text = "电话号码不能为空";
                isDone = false;
                return;
            }

            if (inputVerify.value == string.Empty)
            {
                labelDescribe.text = "验证码不能为空";
                isDone = false;
                return;
            }

            register.Verify(inputVerify.value, tel, labelDescribe);
        }

        private void OnButtonGetVerify(GameObject target)
        {
            // isGetCode is raised by a valid number in OnLabelVerifySubmit or by the end of the
            // countdown, and cleared here, so a press during a countdown shows the format message.
            if (isGetCode)//如果是true表示可以重新发送验证码
            {
                isGetCode = false;

                register.Resend(labelDescribe, tel);

                ShowStartTime();
            }
            else
            {
                labelDescribe.text = "手机格式不对";
            }
        }

        /// <summary>
        /// Waits 3 s, plays the opening tween backward, and after a further 2.3 s shows the panel
        /// with the account page while hiding the verify page.
        /// </summary>
        private IEnumerator ShowRegister()
        {
            yield return new WaitForSeconds(3);

            tween.Play(false);

            yield return new WaitForSeconds(2.3f);

            panel.SetActive(true);

            registerPage.SetActive(true);

            verifyPage.SetActive(false);
        }

        private void ShowVerify(string tel)
        {
            registerPage.SetActive(false);

            verifyPage.SetActive(true);

            if (tel != string.Empty)
            {            
                inputTel.validation = UIInput.Validation.None;
                // Keeps the first two and last four characters, e.g. "12345678901" becomes
                // "12****8901"; validation is turned off first so the asterisks are accepted, and
                // the field is then disabled.
                inputTel.value = tel.Substring(0, 2) + "****" + tel.Substring(tel.Length - 4);
                inputTel.enabled = false;
                ShowStartTime();
            }
            else
            {
                // With no number from the server the field takes integers, and OnLabelVerifySubmit
                // picks up what the user types.
                inputTel.validation = UIInput.Validation.Integer;
            }

            // Kept after the masked text is shown, whose onChange would store the mask as the number.
            this.tel = tel;
        }

        private void ShowStartTime()
        {
            back.SetActive(true);
            front.SetActive(false);

            lebelVerify.text = "重新发送";

            StartCoroutine("StartTime");
        }

        private void Done()
        {
            print("完成状态");

            isDone = false;
        }

        /// <summary>
        /// Counts down GetCodeTime seconds, showing the value after each decrement, so 60 shows 59s
        /// down to 0s; it then clears the label, allows a resend and swaps the buttons back.
        /// </summary>
        private IEnumerator StartTime()
        {
            int sum = GetCodeTime;

            while (sum >= 1)
            {
                sum--;
                LabelTime.text = sum.ToString() + "s";
                yield return new WaitForSeconds(1);
            }

            LabelTime.text = string.Empty;
            isGetCode = true;
            back.SetActive(false);
            front.SetActive(true);
        }

        private void InputOnChang()
        {
            labelDescribe.text = string.Empty;
        }

        /// <summary>
        /// Runs on every change of the phone field; it stores the text each time but only raises
        /// isGetCode, never lowers it, when the number passes VerifyTel.
        /// </summary>
        private void OnLabelVerifySubmit()
		{
            tel = inputTel.value;

            labelDescribe.text = string.Empty;

            if (VerifyTel(tel))
            { 
                isGetCode = true;
            }        
        }
        #region 初始化
        /// <summary>
        /// Children are found by object name, so renaming one in the scene breaks the matching
        /// field; buttons and inputs get handlers only when found.
        /// </summary>
        private void Initialize()
        {
            tween = TransformHelper.FindChild(transform, "StartPanel").GetComponent<UIPlayTween>();

            inputAccount = TransformHelper.FindChild(transform, "InputAccount").GetComponent<UIInput>();
            inputPassword = TransformHelper.FindChild(transform, "InputPassword").GetComponent<UIInput>();
            inputVerify = TransformHelper.FindChild(transform, "InputVerift").GetComponent<UIInput>();
            inputTel = TransformHelper.FindChild(transform, "InputTel").GetComponent<UIInput>();

            buttonRegisters = TransformHelper.FindChild(transform, "ButtonRegisters").gameObject;
            buttonConfirm = TransformHelper.FindChild(transform, "ButtonConfirm").gameObject;
            buttonGetVerify = TransformHelper.FindChild(transform, "ButtonGetVerify").gameObject;

            panel = TransformHelper.FindChild(transform, "Panel").gameObject;
            registerPage = TransformHelper.FindChild(transform, "InputUser").gameObject;
            verifyPage = TransformHelper.FindChild(transform, "VerifyCode").gameObject;

            labelDescribe = TransformHelper.FindChild(transform, "LabelDescribe").GetComponent<UILabel>();
            labelDescribe.text = string.Empty;
            LabelTime = TransformHelper.FindChild(transform, "LabelTime").GetComponent<UILabel>();
            LabelTime.text = string.Empty;
            lebelVerify = TransformHelper.FindChild(transform, "LabelVerify").GetComponent<UILabel>();
            front = TransformHelper.FindChild(transform, "Front").gameObject;
            back = TransformHelper.FindChild(transform, "Back").gameObject;

            if (buttonRegisters != null)
            {
                UIEventListener.Get(buttonRegisters).onClick = OnButtonRegister;
            }

            if (buttonConfirm != null)
            {
                UIEventListener.Get(buttonConfirm).onClick = OnButtonConfirm;
            }

            if (buttonGetVerify != null)
            {
                UIEventListener.Get(buttonGetVerify).onClick = OnButtonGetVerify;
            }

            if (inputAccount != null)
            {
                EventDelegate.Add(inputAccount.onChange, InputOnChang);
            }

            if (inputPassword != null)
            {
                EventDelegate.Add(inputPassword.onChange, InputOnChang);
            }   

            if (inputVerify != null)
            {
                EventDelegate.Add(inputVerify.onChange, InputOnChang);
            }

            if (inputTel != null)
            {
                // The phone field uses OnLabelVerifySubmit instead of InputOnChang, so typing
                // there both clears the status label and records the number.
                EventDelegate.Add(inputTel.onChange, OnLabelVerifySubmit);
            }
        }
        #endregion
        #region 登陆成功
        /// <summary>
        /// Runs on a successful login: waits 3 s, plays the tween backward, waits 2.5 s more and
        /// loads CheckUpdates asynchronously.
        /// </summary>
        private IEnumerator Register()
        {
            yield return new WaitForSeconds(3);

            tween.Play(false);

            yield return new WaitForSeconds(2.5f);

            SceneManager.LoadSceneAsync("CheckUpdates");
        }
        #endregion
        #region 验证电话号码
        /// <summary>
        /// Accepts exactly 11 characters starting with 13, 15, 17 or 18; "15900000000" passes,
        /// while a 10-character text or one starting with 14 fails, and only length and prefix are
        /// checked.
        /// </summary>
        private bool VerifyTel(string str)
        {
            if (str.Length == 11)
            {
                string prefix = str.Substring(0, 2);

                if (prefix == "13" || prefix == "17" || prefix == "18" || prefix == "15")
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
