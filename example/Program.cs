// The example host: does the shell's part and no more. It registers the shell's services, starts
// the module, opens the tab and prints the rows once they are loaded, then
// exports them to TotalScore.xlsx in the working directory.
using System;
using System.Threading;
using Client.CourseTabs.TotalScore;
using Client.CourseTabs.TotalScore.ViewModel;
using Client.Infrastructure.Service;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Model;
using Unity;
using UnityContainer = Microsoft.Practices.Unity.UnityContainer;

namespace Example
{
    public static class Program
    {
        // Usage: <web api base> <course id> <term code>
        public static void Main(string[] args)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IClientTokenService>(new ClientTokenService());
            container.RegisterInstance<IHostConfigurationService>(new HostConfigurationService(args[0]));
            container.RegisterInstance<ICourseCenterBusinessService>(new CourseCenterBusinessService
            {
                CurrentCourse = new CourseViewModel { Model = new CourseModel { Id = args[1], TermCode = args[2] } }
            });
            container.RegisterInstance<IMetroMessageBoxService>(new MetroMessageBoxService());
            container.RegisterInstance<IClientReportingService>(new ClientReportingService());
            container.RegisterInstance<IExporter>(new Exporter("TotalScore.xlsx"));
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));
            new CourseTabsTotalScoreModule(container).Initialize();

            var panel = container.Resolve<TotalScorePanelViewModel>();
            panel.OnTabNavigated();
            SpinWait.SpinUntil(() => !panel.IsBusy);

            foreach (StudentMarksViewModel row in panel.StudentStores)
                Console.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}", row.Model.StudentId, row.Model.StudentName, row.Grade, row.Score, row.FinalScore);
            panel.ExportCommand.Execute(null);
        }
    }
}
