/*
 * One object plays the shell: it is the HTTP handler and the token, reporting, message-box and
 * exporter services. It registers these with a fixed base URL and the course c1 for term 2024-1,
 * points the global service locator at its container, and starts the module. Tests script the
 * server by setting Answer, then read Requests, Messages and Exported. Test parallelization is off
 * for the assembly because the service locator and LogCls.LogPath are global, and each new Shell
 * replaces the locator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Client.Infrastructure.Service;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Model;
using Model.WebApi;
using Newtonsoft.Json;
using Unity;
using UnityContainer = Microsoft.Practices.Unity.UnityContainer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.CourseTabs.TotalScore.Tests
{
    /// <summary>
    /// Does the shell's part: registers its services in a container, sets the service locator and
    /// starts the module. Its HttpClient answers through Answer, on another thread as a network does.
    /// </summary>
    public class Shell : HttpMessageHandler, IClientTokenService, IClientReportingService, IMetroMessageBoxService, IExporter
    {
        public const string Base = "http://mooc.test/";
        public readonly UnityContainer Container = new UnityContainer();
        /// <summary>
        /// SendAsync adds to this under a lock from any thread. Tests read it once the load or save
        /// they wait on has finished.
        /// </summary>
        public readonly List<HttpRequestMessage> Requests = new List<HttpRequestMessage>();
        /// <summary>
        /// Holds both reported errors and shown messages in order, in one list.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>What the last export wrote: the headers, then one line of cells per row.</summary>
        public List<string[]> Exported;
        public Exception ExportFailure;
        /// <summary>
        /// Must be set before the first request, or the pool task faults with a
        /// NullReferenceException.
        /// </summary>
        public Func<HttpRequestMessage, HttpResponseMessage> Answer;

        public Shell()
        {
            Container.RegisterInstance<IClientTokenService>(this);
            Container.RegisterInstance<IClientReportingService>(this);
            Container.RegisterInstance<IMetroMessageBoxService>(this);
            Container.RegisterInstance<IExporter>(this);
            Container.RegisterInstance<IHostConfigurationService>(new HostConfigurationService(Base));
            Container.RegisterInstance<ICourseCenterBusinessService>(new CourseCenterBusinessService
            {
                CurrentCourse = new CourseViewModel { Model = new CourseModel { Id = "c1", TermCode = "2024-1" } }
            });
            // This sets global state: the Shell constructed most recently is the one that
            // ServiceLocator.Current resolves from.
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(Container));
            new CourseTabsTotalScoreModule(Container).Initialize();
        }

        public HttpClient GetHttpClient()
        {
            // disposeHandler false lets the module dispose each client without disposing this
            // Shell, which every client shares as its handler.
            return new HttpClient(this, false);
        }

        public void ReportError(string text)
        {
            Messages.Add(text);
        }

        public void ShowTextMessage(string text)
        {
            Messages.Add(text);
        }

        public void ExportToXlsx(IEnumerable<KeyValuePair<string, Func<object, string>>> rules, IEnumerable<object> rows)
        {
            // Throws before writing anything, so Exported keeps the previous export, or null if
            // there was none.
            if (ExportFailure != null) throw ExportFailure;
            // The first line holds the rule keys. Each later line holds one cell per rule, in the
            // same order, for one row.
            Exported = new List<string[]> { rules.Select(rule => rule.Key).ToArray() };
            Exported.AddRange(rows.Select(row => rules.Select(rule => rule.Value(row)).ToArray()));
        }

        /// <summary>Answers a GetCourse with these students, as JSON.</summary>
        public static HttpResponseMessage Students(params StudentMarksRecord[] students)
        {
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(JsonConvert.SerializeObject(students)) };
        }

        /// <summary>Resolves the tab's view model and opens the tab, as the shell does.</summary>
        public TotalScorePanelViewModel OpenTab()
        {
            var panel = Container.Resolve<TotalScorePanelViewModel>();
            panel.OnTabNavigated();
            return panel;
        }

        /// <summary>Opens the tab on these students and waits until they are loaded.</summary>
        public TotalScorePanelViewModel Load(params StudentMarksRecord[] students)
        {
            // Load answers the load with these students. Afterwards, it answers every request with
            // an empty OK so that later saves succeed.
            Answer = request => Students(students);
            var panel = OpenTab();
            WaitForLoad(panel);
            Answer = request => new HttpResponseMessage(HttpStatusCode.OK);
            return panel;
        }

        public static void WaitForLoad(TotalScorePanelViewModel panel)
        {
            // Fails the test after 5 s instead of hanging when IsBusy never clears.
            Assert.True(SpinWait.SpinUntil(() => !panel.IsBusy, 5000));
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The request is recorded before the answer runs, so a test sees it even while a
            // blocking Answer holds the load pending.
            lock (Requests) Requests.Add(request);
            // Task.Run keeps a blocking Answer off the caller's thread.
            return Task.Run(() => Answer(request));
        }
    }
}
