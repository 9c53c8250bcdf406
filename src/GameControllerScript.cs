/*
 * At start, hides the UI Root and asks RegisterProgram for a status using time. Status 0 shows the
 * UI asking for a code and passes CreateKey's key to SetRegister. Status 1 loads MainSence, and 2
 * asks for a new code. Any other status leaves the UI hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControllerScript : MonoBehaviour {

    private GameObject UIRoot;
    private UILabel prompt;
    private long time=201703300000;	//2017年3月30日0时0分0秒

	// Use this for initialization
	void Start () {

        UIRoot = GameObject.Find("UI Root");
        prompt = GameObject.Find("Prompt").GetComponent<UILabel>();

        UIRoot.SetActive(false);

		int RegisterStatus=RegisterProgram.Instance.SystemTime(time);

		switch(RegisterStatus){
		case 0: //程序没有注册，弹出注册窗口！
			Debug.Log("程序没有注册，弹出注册窗口！");
            UIRoot.SetActive(true);
			prompt.text="请输入授权码：";

			RegisterProgram.Instance.SetRegister(CreateKey.Instance.GetKey());
			break;
		case 1: //已经注册成功，不需要做处理
			Debug.Log("已经注册成功，不需要做处理");
		    SceneManager.LoadScene("MainSence");
            break;
		case 2: //授权已经失效
			Debug.Log("授权已经失效，请联系示例工作室，电话：000 00000000");
            UIRoot.SetActive(true);
            prompt.text = "授权失效，重新请输入授权码：";
			break;
		}


	}
}
