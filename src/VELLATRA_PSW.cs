/*
 * Turns strings into reversible encoded forms and computes an MD5 hex digest. Fixed character
 * shifts in opposite directions let the simple pair undo each other. The random variant turns each
 * byte of the default-encoded input into two characters taken from randStr, hiding a random XOR
 * value inside the second one. Decoding therefore needs the same randStr that was used to encode.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace VellaRio
{
    public class VELLATRA_PSW
    {

        /// <summary>
        /// 简单加密算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string SimpleEncode(string str)
        {
            // Adds 8 (10 - 2) to each character, so 'A' (65) becomes 'I' (73); SimpleDecode
            // subtracts 8 to restore it.
            string sResult = "";
            for (int iI = 0; iI < str.Length; iI++)
                sResult += (char)(str[iI] + 10 - 2);
            return sResult;
        }
        /// <summary>
        /// 简单解密算法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string SimpleDecode(string str)
        {
            string sResult = "";
            for (int iI = 0; iI < str.Length; iI++)
                sResult += (char)(str[iI] - 10 + 2);
            return sResult;
        }

        

        /// <summary>
        /// 带随机数位的字符串加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="randStr"></param>
        /// <returns></returns>
        public static string EncryptRand(string str, string randStr)
        {
            byte[] btString = System.Text.Encoding.Default.GetBytes(str);
            int iKey, iLeft, iRight;
            int iLen = randStr.Length;
            System.Text.StringBuilder sEncode = new System.Text.StringBuilder();

            Random random = new Random();

            for (int iI = 0; iI < btString.Length; iI++)
            {

                // A fresh value from 0 to 5 for each byte, so the same input encodes differently
                // on every call.
                iKey = random.Next(6);
                btString[iI] = (byte)(btString[iI] ^ iKey);

                // The quotient times 8 plus the key share one index, which works because the key
                // is below 8. With iLen 64, byte 65 and key 3: 65^3=66, iLeft=66%64=2,
                // iRight=1*8+3=11. Every index must fall inside randStr, or Substring throws.
                iLeft = btString[iI] % iLen;
                iRight = btString[iI] / iLen;
                iRight = iRight * 8 + iKey;
                sEncode.Append(randStr.Substring(iLeft, 1) + randStr.Substring(iRight, 1));
            }
            return sEncode.ToString();
        }

        /// <summary>
        /// 带随机数位的字符串解密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="randStr"></param>
        /// <returns></returns>
        public static string DecryptRand(string str, string randStr)
        {
            // Any exception, such as an odd-length input reading past its end, yields an empty
            // string.
            try
            {
                int iKey;
                int iLeft, iRight;
                int j = 0;
                int iLen = randStr.Length;
                byte[] byteValue = new byte[str.Length / 2];

                for (int iI = 0; iI < str.Length; iI += 2)
                {
                    iLeft = randStr.IndexOf(str[iI]);
                    iRight = randStr.IndexOf(str[iI + 1]);
                    // Here the names swap roles: iKey takes the quotient and iRight keeps the XOR
                    // value. For index 11: iKey=1, iRight=3, byte=1*64+2=66, then 66^3=65.
                    iKey = iRight / 8;
                    iRight -= iKey * 8;
                    byteValue[j] = (byte)(iKey * iLen + iLeft);
                    byteValue[j] = (byte)(byteValue[j] ^ iRight);
                    j++;
                }
                return System.Text.Encoding.Default.GetString(byteValue);
            }
            catch
            {
                return "";
            }
        }


        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="sStr"></param>
        /// <returns></returns>
        public static string EncryptMD5(string sStr)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = System.Text.Encoding.Default.GetBytes(sStr);
            byte[] md5Str = md5.ComputeHash(t);
            md5.Clear();
            string sResult = "";
            for (int i = 0; i < md5Str.Length; i++)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, padded so that 0x0a
                // gives "0a", which makes 32 characters in all.
                sResult += md5Str[i].ToString("x").PadLeft(2, '0');
            }
            return sResult;
        }


    }
}
