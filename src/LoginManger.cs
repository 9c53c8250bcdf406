/*
 * Runs a login panel with a dimming backdrop. It toggles the panel, checks the entered
 * credentials, shows error tips and opens external pages for registration and password recovery.
 */
using UnityEngine;

public class LoginManger : MonoBehaviour {
    public GameObject black;   
    public GameObject loginBox;
    public UIInput userName;
    public UIInput password;
    public GameObject[] tip;
    /// <summary>
    /// 登录界面显示
    /// </summary>
    public void LoginShow() {
        // The box and the backdrop are each inverted, so they stay in step only if they start in
        // step.
        loginBox.SetActive(!loginBox.activeSelf);
        black.SetActive(!black.activeSelf);
    }
    /// <summary>
    /// 登录按钮点击，判断用户输入不得为空
    /// </summary>
    public void Enter() {
        // Does nothing when either input field is unassigned.
        if (userName != null && password != null) {
            string user=userName.value;
            string pwd = password.value;
            // An empty field shows tip[0]; a non-matching pair shows tip[1]. Both tips stay
            // visible until TipClose hides them.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pwd)) {
                tip[0].SetActive(true);
            }
            else {
                if (user == "admin" && pwd == "123") {
                    // A match hides both the box and the backdrop.
                    loginBox.SetActive(false);
                    black.SetActive(false);
                }
                else {
                    tip[1].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 密码不正确，点击确定关闭提示框
    /// </summary>
    public void TipClose() {
        // Hides both tips together, whichever one is showing.
        tip[0].SetActive(false);
        tip[1].SetActive(false);
    }
    /// <summary>
    /// 点击"注册"跳转到网址
    /// </summary>
    public void Register() {
        string url = "http://www.baidu.com";
        Application.OpenURL(url);
    }
    /// <summary>
    /// 点击"忘记密码" 跳转到网址
    /// </summary>
    public void ForgetPWD() {
        string url = "https://www.hao123.com";
        Application.OpenURL(url);
    }
}
