// Plain stand-ins for the shell's services, for the example host; the shell is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using MiniExcelLibs;

namespace Client.Infrastructure.Service
{
    public class ClientTokenService : IClientTokenService
    {
        private readonly HttpClient _client = new HttpClient();

        public HttpClient GetHttpClient()
        {
            return _client;
        }
    }

    public class HostConfigurationService : IHostConfigurationService
    {
        public HostConfigurationService(string moocWebApiBase)
        {
            MoocWebApiBase = moocWebApiBase;
        }

        public string MoocWebApiBase { get; private set; }
    }

    public class CourseCenterBusinessService : ICourseCenterBusinessService
    {
        public CourseViewModel CurrentCourse { get; set; }
    }

    public class MetroMessageBoxService : IMetroMessageBoxService
    {
        public void ShowTextMessage(string text)
        {
            Console.WriteLine(text);
        }
    }

    public class ClientReportingService : IClientReportingService
    {
        public void ReportError(string text)
        {
            Console.WriteLine(text);
        }
    }

    public class Exporter : IExporter
    {
        private readonly string _path;

        public Exporter(string path)
        {
            _path = path;
        }

        public void ExportToXlsx(IEnumerable<KeyValuePair<string, Func<object, string>>> rules, IEnumerable<object> rows)
        {
            var sheet = rows.Select(row => rules.ToDictionary(rule => rule.Key, rule => (object)rule.Value(row)));
            MiniExcel.SaveAs(_path, sheet, overwriteFile: true);
        }
    }
}
