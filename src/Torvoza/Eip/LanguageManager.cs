namespace Torvoza.Eip
{
    /// <summary>
    /// 多语言：程序只有中文，取默认文字
    /// </summary>
    public static class LanguageManager
    {
        /// <summary>
        /// 取界面文字
        /// </summary>
        /// <param name="section">节</param>
        /// <param name="key">键</param>
        /// <param name="text">默认文字（中文）</param>
        public static string GetLanguage(string section, string key, string text)
        {
            return text;
        }
    }
}
