/*
 * Stores a registration code in regidt.txt under streaming assets and judges it against this
 * machine and the current time. GetRegister reads and decodes the file through CreateKey and
 * returns 0 when the file is absent, 1 when the code is valid and 2 when it is expired or for
 * another machine. SetRegister judges a new code and writes it to the file whether or not it is
 * valid. Both paths share the typeID field, which JudgeRegeditType sets.
 */
using UnityEngine;
using System;
using System.IO;

public class RegisterProgram
{
    #region staticdefine
    private static RegisterProgram instance;

    #endregion
    #region adminDefine
    //该程序运行路径path
    private string path = string.Empty;
    //注册表信息文件夹信息
    private FileInfo file;
    //创建文档
    private StreamWriter sw;
     private int typeID;//1:注册有效 2:注册过期或与本机不符
    #endregion

    public RegisterProgram()
    {
        //该程序运行路径path 
        path = Application.streamingAssetsPath + "//regidt.txt";
        file = new FileInfo(path);
    }
    public static RegisterProgram Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RegisterProgram();
            }
            return instance;
        }
    }

	public int GetRegister()
    {
        // When the file is missing, readRegdit returns empty and typeID stays 0. A present file
        // always decodes to a non-empty string, so it is always judged.
        typeID = 0;//0:没有注册表 
        string sregStr = readRegdit();
        if (sregStr != string.Empty)
        {
            JudgeRegeditType(sregStr);
        }
		return typeID;
    }
    /// <summary>
    /// 解析
    /// </summary>
    /// <returns></returns>
	string readRegdit()
	{
		string sregStr = string.Empty;

		if (file.Exists) {
			// The whole file is read in one call and decoded as UTF-8 before being passed to
			// unpackCode.
			FileStream fs2 = new FileStream (path, FileMode.Open);
			int length = (int)fs2.Length;
			byte[] buffer = new byte[length];

			int r2 = fs2.Read (buffer, 0, buffer.Length);
			sregStr = System.Text.Encoding.UTF8.GetString (buffer);
			sregStr = CreateKey.Instance.unpackCode (sregStr);
			fs2.Close ();
		}
		return sregStr;
	}
    /// <summary>
    /// 判断是否是永久版可用
    /// </summary>
    /// <param name="sregStr"></param>
    void JudgeRegeditType(string sregStr)
    {
        int nowSecondTime = int.Parse(CreateKey.Instance.GetTimeStamp());
        // A decoded code has the form "<machine id>_<expiry seconds>", split at the first
        // underscore. For example, "ABCDEFGHIJKLM_1500000000" gives the id "ABCDEFGHIJKLM" and the
        // time 1500000000. Without an underscore or a numeric tail, typeID is left as it was.
        int index=sregStr.IndexOf('_');
        if (index == -1) {
            return;
        }
        int startIndex = index + 1;
        string lastStr = sregStr.Substring(startIndex, sregStr.Length - startIndex);
		if (!isNumberic(lastStr)) {
            return;
        }
        int readRegTime = int.Parse(lastStr);

        string readRegID = sregStr.Substring(0, index);
        string nowRegID = CreateKey.Instance.getMachineID();
        //过期时间小于现于时间，则过期
		if (readRegTime < nowSecondTime || nowRegID != readRegID || readRegID == string.Empty||readRegTime==0) {
			typeID = 2;//过期
		} else {
			typeID = 1;
		}
    }
    /// <summary>
    /// 判断是不是数字
    /// </summary>
    /// <param name="message"></param>
    /// <returns></returns>
    protected bool isNumberic(string message)
    {
        int result = -1;
        try
        {
            // True for any string that Convert.ToInt32 accepts, including a leading sign. Overflow
            // or bad format gives false.
            result = Convert.ToInt32(message);
            return true;
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// 设置是否可用,返回true为永久为
    /// </summary>
    /// <param name="code"></param>
    public bool SetRegister(string code)
    {
    
		// The decoded text is judged, but the raw code is what gets stored, so readRegdit decodes
		// it again on the next start.
		string ncode = CreateKey.Instance.unpackCode (code);
        JudgeRegeditType(ncode);
		CreateFile(code);
		bool isES = false;
		if (typeID == 1) {
			isES = true;
		}

		return isES;
    }
    /// <summary>
    /// 创建电脑专用码
    /// </summary>
    /// <param name="infor"></param>
    public void CreateFile(string infor)
    {
        // CreateText replaces any existing file contents.
        sw = file.CreateText();
        sw.Write(infor);
        sw.Close();
        sw.Dispose();

    }
    /// <summary>
    /// 系统时间
    /// </summary>
    /// <param name="expirationTime"></param>
    /// <returns></returns>
    public int SystemTime(long expirationTime)
    {
        // Local time as a number such as 201701011230 is compared with expirationTime. A later
        // time returns 2, otherwise 1.
        string nowTime = DateTime.Now.ToString("yyyyMMddHHmm");
        if (long.Parse(nowTime) > expirationTime)
        {
            return 2;
        }
        return 1;
    }
}
