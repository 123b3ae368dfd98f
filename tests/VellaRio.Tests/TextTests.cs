using System;
using System.IO;
using System.Text;
using Xunit;

namespace VellaRio.Tests
{
    public class TextTests
    {
        [Fact]
        public void EncodingLinesAndCounts()
        {
            string dir = Helpers.NewDir();
            // The file starts with a UTF-8 mark and mixes \r\n and \n line ends.
            File.WriteAllText(dir + "\\u8.txt", "一\r\n二\n", new UTF8Encoding(true));
            File.WriteAllText(dir + "\\u16.txt", "x", Encoding.Unicode);
            File.WriteAllText(dir + "\\be.txt", "x", Encoding.BigEndianUnicode);
            // 0xEF alone is only the first byte of the UTF-8 mark, so detection falls back to ANSI
            // rather than reporting UTF-8.
            File.WriteAllBytes(dir + "\\one.txt", new byte[] { 0xEF });

            Assert.Equal(Encoding.UTF8, VELLATRA_TXT.GetTxtEncodeTypeE(dir + "\\u8.txt"));
            Assert.Equal("UTF-8", VELLATRA_TXT.GetTxtEncodeTypeS(dir + "\\u8.txt"));
            Assert.Equal("Unicode", VELLATRA_TXT.GetTxtEncodeTypeS(dir + "\\u16.txt"));
            Assert.Equal(Encoding.BigEndianUnicode, VELLATRA_TXT.GetTxtEncodeTypeE(dir + "\\be.txt"));
            // Too short for a byte order mark.
            Assert.Equal("ANSI", VELLATRA_TXT.GetTxtEncodeTypeS(dir + "\\one.txt"));
            Assert.Equal(Encoding.Default, VELLATRA_TXT.GetTxtEncodeTypeE(dir + "\\one.txt"));

            Assert.Equal(new[] { "一", "二" }, VELLATRA_TXT.AllLines(dir + "\\u8.txt", true, Encoding.UTF8));
            // The WM reader keeps an empty element after the final line end.
            Assert.Equal(new[] { "一", "二", "" }, VELLATRA_TXT.AllLinesWM(dir + "\\u8.txt", false, null));

            // total, Chinese, full-width symbols, letters, ASCII symbols, digits
            Assert.Equal(new[] { "8", "2", "2", "2", "2", "1" }, VELLATRA_TXT.TxtCount("中文，ab!~7\r\n"));
            Assert.Equal(2, VELLATRA_TXT.TxtCount("ab", 3));
            Assert.Equal(0, VELLATRA_TXT.TxtCount("ab", 9));
        }

        [Fact]
        public void PlaceholdersAreReplaced()
        {
            string s = VELLATRA_REFLECTION.RString("[YEAR]-[NOW][ENTER][TAB][EQUALS][SEMICOLON][VERTICAL][UNKNOWN]");
            Assert.StartsWith(DateTime.Now.Year + "-" + DateTime.Now.ToString("yyyy-MM-dd"), s);
            // Unknown placeholders are left in the text unchanged.
            Assert.EndsWith("\r\n\t=;|[UNKNOWN]", s);
        }

        [Fact]
        public void EncodeDecodeAndMD5()
        {
            // Each letter moves 8 places: 'a' + 8 is 'i'.
            Assert.Equal("ijk", VELLATRA_PSW.SimpleEncode("abc"));
            Assert.Equal("abc", VELLATRA_PSW.SimpleDecode("ijk"));
            string key = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            string enc = VELLATRA_PSW.EncryptRand("Hello, 世界", key);
            Assert.Equal("Hello, 世界", VELLATRA_PSW.DecryptRand(enc, key));
            // A cipher text of odd length fails, and failure gives "".
            Assert.Equal("", VELLATRA_PSW.DecryptRand(enc + "A", key));
            // The expected value is the lowercase hex MD5 digest of "abc".
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", VELLATRA_PSW.EncryptMD5("abc"));
        }

        [Fact]
        public void PatternChecks()
        {
            Assert.True(VELLATRA_REGEX.IsEmail("first.last@mail.example.com"));
            Assert.False(VELLATRA_REGEX.IsEmail("no-at-sign.com"));
            Assert.True(VELLATRA_REGEX.IPCheck("192.168.0.255"));
            // 256 is outside the 0–255 range of an address part.
            Assert.False(VELLATRA_REGEX.IPCheck("256.1.1.1"));
            Assert.True(VELLATRA_REGEX.IsUrl("https://www.example.com/a?b=1"));
            // A URL without a scheme is rejected.
            Assert.False(VELLATRA_REGEX.IsUrl("www.example.com"));
            Assert.Equal(new[] { "12", "345" }, VELLATRA_REGEX.pRegexArray("a12b345", @"\d+"));
            // No match gives null, not an empty array.
            Assert.Null(VELLATRA_REGEX.pRegexArray("abc", @"\d+"));
        }

        [Fact]
        public void ConversionsAndSpans()
        {
            Assert.True(VELLATRA_OTHER.Int2Bool(1));
            // Only 1 maps to true; other non-zero values such as 2 give false.
            Assert.False(VELLATRA_OTHER.Int2Bool(2));
            Assert.Equal(1, VELLATRA_OTHER.Bool2Int(true));
            Assert.Equal(0, VELLATRA_OTHER.Bool2Int(false));
            // The first argument picks the unit: 0 hours, 1 minutes, 2 seconds; 2 hours is 2 ×
            // 3,600,000 = 7,200,000 ms.
            Assert.Equal(7200000, VELLATRA_OTHER.HMStoMM(0, 2));
            Assert.Equal(300000, VELLATRA_OTHER.HMStoMM(1, 5));
            Assert.Equal(3000, VELLATRA_OTHER.HMStoMM(2, 3));
            // b − a is 1 day, 1 hour, 2 minutes, 3 seconds and 4 milliseconds.
            DateTime a = new DateTime(2020, 1, 1), b = new DateTime(2020, 1, 2, 1, 2, 3, 4);
            // The order does not matter; each type gives one component of the span.
            Assert.Equal(1, VELLATRA_OTHER.DateDiff(b, a, 0));
            Assert.Equal(1, VELLATRA_OTHER.DateDiff(a, b, 1));
            Assert.Equal(2, VELLATRA_OTHER.DateDiff(a, b, 2));
            Assert.Equal(3, VELLATRA_OTHER.DateDiff(a, b, 3));
            // Type 9 yields the milliseconds component, 4.
            Assert.Equal(4, VELLATRA_OTHER.DateDiff(a, b, 9));
            // Surrounding spaces are trimmed before reversing.
            Assert.Equal("cba", VELLATRA_OTHER.Reversed(" abc "));
        }
    }
}
