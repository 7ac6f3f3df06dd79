// Stand-in for the shell's logger and resources that the module names.
using System;
using System.Globalization;
using System.IO;

namespace PublishLogger
{
    public static class LogCls
    {
        public static string LogPath = "client.log";

        public static void WriteLog(string path, string text)
        {
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
        }
    }
}

namespace Client.Resources
{
    /// <summary>Seconds to a duration text whose hours may pass 24, e.g. 3605 gives 01:00:05.</summary>
    public class LongTimeSpanConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var span = TimeSpan.FromSeconds(System.Convert.ToDouble(value));
            return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
        }
    }
}
