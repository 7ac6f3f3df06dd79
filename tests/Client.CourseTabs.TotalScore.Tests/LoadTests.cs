/*
 * Tests the load that navigating to the tab starts: a normal load, an error answer, repeated
 * navigation while a load is pending, and a course switch during a pending load. Shell runs Answer
 * on a pool thread. A ManualResetEventSlim inside Answer keeps the first request unanswered, so
 * the test can act while the load is still pending.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Client.Infrastructure.Service;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.CourseTabs.TotalScore.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Model;
using Model.WebApi;
using Xunit;

namespace Client.CourseTabs.TotalScore.Tests
{
    public class LoadTests
    {
        [Fact]
        public void OpeningTheTabLoadsTheCourseMarksWithTheirFinalScores()
        {
            var shell = new Shell();

            var panel = shell.Load(
                new StudentMarksRecord { StudentId = "s1", Grade = 90, Score = 80 },
                new StudentMarksRecord { StudentId = "s2", Grade = 60, Score = 100 });

            // Single also asserts that exactly one request was made. The course c1 and term 2024-1
            // come from the Shell constructor.
            Assert.Equal(HttpMethod.Get, shell.Requests.Single().Method);
            Assert.Equal(Shell.Base + "MOOC/TotalScore/GetCourse/?courseid=c1&termCode=2024-1", shell.Requests.Single().RequestUri.ToString());
            var rows = panel.StudentStores.Cast<StudentMarksViewModel>().ToList();
            Assert.Equal(new[] { "s1", "s2" }, rows.Select(row => row.Model.StudentId));
            // Under the default weight of 70, the final scores are 90*0.7+80*0.3 = 87 and
            // 60*0.7+100*0.3 = 72.
            Assert.Equal(90 * 0.7 + 80 * 0.3, rows[0].FinalScore, 10);
            Assert.Equal(60 * 0.7 + 100 * 0.3, rows[1].FinalScore, 10);
        }

        [Fact]
        public void AnErrorAnswerIsReportedAndReleasesBusy()
        {
            var shell = new Shell();
            shell.Answer = request => new HttpResponseMessage(HttpStatusCode.NotFound);

            // OpenTab is used instead of Load because Load would replace the 404 Answer.
            // WaitForLoad then also asserts that IsBusy clears after the error.
            var panel = shell.OpenTab();
            Shell.WaitForLoad(panel);

            Assert.Equal(new[] { "获取学生成绩列表时发生了错误" }, shell.Messages);
            Assert.Empty(panel.StudentStores);
        }

        [Fact]
        public void ANavigationDuringAPendingLoadIsIgnored()
        {
            var shell = new Shell();
            var release = new ManualResetEventSlim();
            shell.Answer = request =>
            {
                release.Wait();
                return Shell.Students(new StudentMarksRecord { StudentId = "s1" });
            };

            var panel = shell.OpenTab();
            // OpenTab has already navigated once, so this is a second navigation while the first
            // request is blocked.
            panel.OnTabNavigated();
            Assert.True(panel.IsBusy);
            panel.OnTabNavigated();
            // Gives a wrongly started second load time to send its request before Single is
            // checked.
            Thread.Sleep(100);

            Assert.True(panel.IsBusy);
            Assert.Single(shell.Requests);
            release.Set();
            Shell.WaitForLoad(panel);
            Assert.Single(panel.StudentStores);
        }

        [Fact]
        public void ACourseSwitchedDuringAPendingLoadIsLoadedWhenThatLoadEnds()
        {
            var shell = new Shell();
            var release = new ManualResetEventSlim();
            shell.Answer = request =>
            {
                // Only the c1 request blocks, so a reload for c2 is answered at once with s2.
                var first = request.RequestUri.Query.Contains("courseid=c1");
                if (first) release.Wait();
                return Shell.Students(new StudentMarksRecord { StudentId = first ? "s1" : "s2" });
            };

            var panel = shell.OpenTab();
            // The cast holds because Shell registered a CourseCenterBusinessService. Replacing
            // CurrentCourse on that shared instance is what the panel is expected to see.
            var courses = (CourseCenterBusinessService)ServiceLocator.Current.GetInstance<ICourseCenterBusinessService>();
            courses.CurrentCourse = new CourseViewModel { Model = new CourseModel { Id = "c2", TermCode = "2024-1" } };
            panel.OnTabNavigated();
            release.Set();

            // The test expects a second request once the first ends, and that the rows left at the
            // end are from c2 only.
            Assert.True(SpinWait.SpinUntil(() => shell.Requests.Count == 2 && !panel.IsBusy, 5000));
            Assert.Equal("s2", panel.StudentStores.Cast<StudentMarksViewModel>().Single().Model.StudentId);
        }
    }
}
