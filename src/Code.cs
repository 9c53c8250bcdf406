/*
 * Converts text to and from digit strings. StringToHexadecimal and HexadecimalToString use four
 * hex digits per UTF-16 char. StringToTwo and TwoToString use eight binary digits per byte of the
 * UTF-16 little-endian encoding.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
    /// <summary>
    /// 编码解码
    /// </summary>
    public class Code {
        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="strEncode"></param>
        /// <returns></returns>
        public string StringToHexadecimal(string strEncode) {
            string result = string.Empty;
            short code;
            char[] code_array = strEncode.ToCharArray();
            for (int i = 0; i < code_array.Length; i++) {
                // Chars above 0x7FFF become negative shorts, but X4 still prints their 16-bit
                // pattern, so each char yields exactly four digits; "A" gives "0041".
                code = (short)code_array[i];
                result = result + code.ToString("X4");
            }
            return result;
        }
        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="strDecode"></param>
        /// <returns></returns>
        public string HexadecimalToString(string strDecode) {
            string result = string.Empty;
            // Integer division drops a trailing group shorter than four digits.
            for (int i = 0; i < strDecode.Length / 4; i++) {
                result = result + (char)Int16.Parse(strDecode.Substring(i * 4, 4), System.Globalization.NumberStyles.HexNumber);
            }
            return result;
        }


    public string StringToTwo(string s) {
        byte[] bytes = Encoding.Unicode.GetBytes(s);
        StringBuilder result = new StringBuilder(bytes.Length * 8);
        foreach (byte b in bytes) {
            // Example: "A" encodes as bytes 0x41, 0x00 and gives "0100000100000000".
            result.Append(Convert.ToString(b, 2).PadLeft(8, '0'));
        }
        return result.ToString();
    }
    public string TwoToString(string s) {
        // Only the first run of whole 8-digit groups is captured; each capture is one byte, and
        // anything after that run is ignored.
        CaptureCollection cs = Regex.Match(s, @"([01]{8})+").Groups[1].Captures;
        byte[] bytes = new byte[cs.Count];
        for (int i = 0; i < cs.Count; i++) {
            bytes[i] = Convert.ToByte(cs[i].Value, 2);
        }
        return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
    }
}
