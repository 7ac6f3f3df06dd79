using System;
using System.Collections.Generic;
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
    public class Shell : HttpMessageHandler, IClientTokenService, IClientReportingService, IMetroMessageBoxService
    {
        public const string Base = "http://mooc.test/";
        public readonly UnityContainer Container = new UnityContainer();
        public readonly List<HttpRequestMessage> Requests = new List<HttpRequestMessage>();
        public readonly List<string> Messages = new List<string>();
        public Func<HttpRequestMessage, HttpResponseMessage> Answer = request => new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("[]") };

        public Shell()
        {
            Container.RegisterInstance<IClientTokenService>(this);
            Container.RegisterInstance<IClientReportingService>(this);
            Container.RegisterInstance<IMetroMessageBoxService>(this);
            Container.RegisterInstance<IHostConfigurationService>(new HostConfigurationService(Base));
            Container.RegisterInstance<ICourseCenterBusinessService>(new CourseCenterBusinessService
            {
                CurrentCourse = new CourseViewModel { Model = new CourseModel { Id = "c1", TermCode = "2024-1" } }
            });
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(Container));
            new CourseTabsTotalScoreModule(Container).Initialize();
        }

        public HttpClient GetHttpClient()
        {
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

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            lock (Requests) Requests.Add(request);
            return Task.Run(() => Answer(request));
        }
    }
}
