/*
 * Converts strings to and from uppercase hex DES ciphertext. MD5Encrypt encodes text with
 * Encoding.Default and encrypts it with DES in the provider's default mode and padding. It uses
 * the ASCII bytes of DesKeyStr as both key and IV, then writes each output byte as two hex digits.
 * MD5Decrypt parses those hex pairs back to bytes, decrypts with the same key and IV and decodes
 * with Encoding.Default. Any exception it meets, such as bad hex or a wrong key, yields an empty
 * string.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;




/// <summary>
/// MacKey加解密处理
/// </summary>
class DESKey
{

    /// <summary>
    /// DES加密解密KEY 最大长度8位
    /// </summary>
    public static string DesKeyStr = "YOUR_KEY";

    /// <summary>
    /// DES加密
    /// </summary>
    /// <param name="pToEncrypt">加密字符</param>
    /// <returns>加密字符</returns>
    public static string MD5Encrypt(string pToEncrypt)
    {
        //实例化加/解密类对象
        DESCryptoServiceProvider desEncrypt = new DESCryptoServiceProvider();

        //定义字节数组、用来存储要加密的字符串
        byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt); //将要加密的字符串转换为字节数组

        //设置密钥及密钥向量
        desEncrypt.Key = ASCIIEncoding.ASCII.GetBytes(DesKeyStr);
        // DES needs exactly 8 bytes for key and IV, so DesKeyStr must be 8 ASCII characters or
        // these assignments throw.
        desEncrypt.IV = ASCIIEncoding.ASCII.GetBytes(DesKeyStr);
        MemoryStream mStream = new MemoryStream();   //实例化内存流对象     
        //使用内存流实例化加密流对象
        CryptoStream cStream = new CryptoStream(mStream, desEncrypt.CreateEncryptor(), CryptoStreamMode.Write);

        cStream.Write(inputByteArray, 0, inputByteArray.Length);  //向加密流中写入数据
        cStream.FlushFinalBlock();    //释放加密流

        StringBuilder sBuilder = new StringBuilder();  //实例化一个新的StringBuild对象

        //将加密后的字节数据转换为字符串
        byte[] encrypted = mStream.ToArray();
        foreach (byte b in encrypted)
        {
            // Each byte becomes two uppercase hex digits, e.g. 10 gives "0A", so the result is
            // twice the ciphertext length.
            sBuilder.AppendFormat("{0:X2}", b);
        }

        sBuilder.ToString();//将加密后的字节数据转换为字符串
        return sBuilder.ToString();  //返回加密后的字符串
    }

    /// <summary>
    /// DES解密
    /// </summary>
    /// <param name="pToDecrypt">解密字符</param>
    /// <returns>解密字符</returns>
    public static string MD5Decrypt(string pToDecrypt)
    {
        try
        {
            //实例化加密/解密类对象
            DESCryptoServiceProvider desEncrypt = new DESCryptoServiceProvider();

            //定义字节数组、用来存储要解密的字符串
            int len;
            // Pairs of characters are read as bytes; with an odd length the last character is
            // ignored.
            len = pToDecrypt.Length / 2;
            byte[] inputByteArray = new byte[len];
            int x, i;
            for (x = 0; x < len; x++)
            {
                i = Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16);
                inputByteArray[x] = (byte)i;
            }

            //设置密钥及密钥向量
            desEncrypt.Key =  ASCIIEncoding.ASCII.GetBytes(DesKeyStr);
            desEncrypt.IV = ASCIIEncoding.ASCII.GetBytes(DesKeyStr);
            MemoryStream mStream = new MemoryStream();  //实例化内存流对象     
            //使用内存流实例化解密流对象
            CryptoStream cStream = new CryptoStream(mStream, desEncrypt.CreateDecryptor(), CryptoStreamMode.Write);

            //向解密流中写入数据
            cStream.Write(inputByteArray, 0, inputByteArray.Length);

            //释放解密流
            cStream.FlushFinalBlock();

            //实例化一个新的StringBuild对象
            StringBuilder sBuilder = new StringBuilder();

            //将解密后的字节数据转换成字符串
            return Encoding.Default.GetString(mStream.ToArray());
        }
        catch
        {
            // Input such as "zz" fails hex parsing and lands here, as does a decryption that
            // fails.
            return string.Empty;
        }
    }
}
