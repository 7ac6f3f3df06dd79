// Stand-in for the shell's infrastructure types that the module names; the shell is the host
// program that loads the module and hands its services in through the container.
using System;
using System.Collections.Generic;
using System.Net.Http;
using Client.Infrastructure.ViewModel;
using Model;

namespace Client.Infrastructure.ServiceInterface
{
    public interface ICourseCenterBusinessService
    {
        CourseViewModel CurrentCourse { get; }
    }

    public interface ILoginBusinessService
    {
        RegionViewModel CurrentRegin { get; }
    }

    public interface IClientTokenService
    {
        HttpClient GetHttpClient();
    }

    public interface IHostConfigurationService
    {
        string MoocWebApiBase { get; }
    }

    public interface IMetroMessageBoxService
    {
        void ShowTextMessage(string text);
    }

    public interface IClientReportingService
    {
        void ReportError(string text);
    }

    public interface IExporter
    {
        /// <summary>Writes one column per rule, headed by its key, and one line per row.</summary>
        void ExportToXlsx(IEnumerable<KeyValuePair<string, Func<object, string>>> rules, IEnumerable<object> rows);
    }
}

namespace Client.Infrastructure.ViewModel
{
    public class CourseViewModel
    {
        public CourseModel Model { get; set; }
        public bool IsAboveAssistant { get; set; }
    }

    public class RegionViewModel
    {
        public RegionModel Model { get; set; }
    }

    /// <summary>The shell's paging panel, shown one-based.</summary>
    public class ProgressClassViewModel
    {
        public static ProgressClassViewModel instanceProgressClassViewModel = new ProgressClassViewModel();

        public int CurrentPagesNum { get; set; }
        public int PagesNum { get; set; }
    }
}

namespace Client.Infrastructure.ViewInterface
{
    public interface ICourseMainPageTabItemView
    {
        List<Func<bool>> Rules { get; set; }
    }
}

namespace Client.Infrastructure.ViewModelInterface
{
    public interface ICourseTabItemViewModel
    {
        string Header { get; }
        TabEnum Tab { get; }
        void OnTabNavigated();
    }
}
