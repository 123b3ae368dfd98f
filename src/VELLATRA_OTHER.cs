using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows;

namespace VellaRio
{
    public class VELLATRA_OTHER
    {
        public static bool Int2Bool(int i)
        {
            // Only 1 maps to true; any other value gives false.
            if (i == 1)
                return true;
            else
                return false;
        }

        public static int Bool2Int(bool b)
        {
            if (b)
                return 1;
            else
                return 0;
        }

        public static void TTS(string s)
        {
            System.Speech.Synthesis.SpeechSynthesizer ss = new System.Speech.Synthesis.SpeechSynthesizer();
            ss.Speak(s);
            ss.Dispose();
        }

        /// <summary>
        /// iHMS 0 = hours, 1 = minutes, anything else = seconds; e.g. (1, 5) gives 300000. The int
        /// result overflows above about 596 hours.
        /// </summary>
        public static int HMStoMM(int iHMS, int iTime)
        {
            if (iHMS == 0)
            {
                return 1000 * 60 * 60 * iTime;
            }
            else if (iHMS == 1)
            {
                return 1000 * 60 * iTime;
            }
            else
            {
                return 1000 * iTime;
            }
        }

        public static int DateDiff(DateTime dateTime1, DateTime dateTiem2, int iType)
        {
            // The order of the dates does not matter, because the difference is always positive.
            TimeSpan ts = dateTime1 > dateTiem2 ? dateTime1 - dateTiem2 : dateTiem2 - dateTime1;
            if (iType == 0)
            {
                // Types 1 to 4 return only that component, not the total; 25 hours gives Hours =
                // 1.
                return ts.Days;
            }
            else if (iType == 1)
            {
                return ts.Hours;
            }
            else if (iType == 2)
            {
                return ts.Minutes;
            }
            else if (iType == 3)
            {
                return ts.Seconds;
            }
            else
            {
                return ts.Milliseconds;
            }
        }

        public static string Reversed(string str)
        {
            // Leading and trailing whitespace is trimmed first, so it is missing from the result.
            string src = str.Trim();
            char[] arr = src.ToCharArray();
            Array.Reverse(arr);
            string dest = new string(arr);
            return dest;
        }
    }
}
