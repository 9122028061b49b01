/*
 * Reads values from MicroTwit.ini in the current working directory through the Win32
 * GetPrivateProfileString call.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace MicroTwit
{
    class IniFileManager
    {
        private const string INI_PATH = ".\\MicroTwit.ini";

        [DllImport("kernel32.dll")]
        private static extern int GetPrivateProfileString(string lpApplicationName,
                                                          string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedstring,
                                                          int nSize, string lpFileName);
        /// <summary>
        /// INIファイルの指定したセクションから指定したキーの値を取得する
        /// </summary>
        /// <param name="section">セクション</param>
        /// <param name="key">キー</param>
        /// <returns>値</returns>
        internal string GetIniValue(string section, string key)
        {
            // The 256-character buffer holds at most 255 characters plus the terminator, so longer
            // values come back cut short. A missing file, section or key yields the empty default.
            System.Text.StringBuilder retVal = new System.Text.StringBuilder(256);
            GetPrivateProfileString(section, key, string.Empty, retVal, retVal.Capacity, INI_PATH);
            return retVal.ToString();
        }
    }
}
