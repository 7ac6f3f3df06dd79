/*
 * Fills the panel's temporary store with 250 rows directly, without HTTP, then checks that
 * ResetStudents(2) shows rows s201 to s250 with their final scores and raises StudentStores.
 */
using System.Collections.Generic;
using System.Linq;
using Client.CourseTabs.TotalScore.ViewModel;
using Model.WebApi;
using Unity;
using Xunit;

namespace Client.CourseTabs.TotalScore.Tests
{
    public class PagingTests
    {
        [Fact]
        public void ResetStudentsShowsThePageWithItsFinalScores()
        {
            var shell = new Shell();
            var panel = shell.Container.Resolve<TotalScorePanelViewModel>();
            // InitPages is called before any row is added to StudentStoresTemp.
            panel.InitPages();
            for (var i = 1; i <= 250; i++)
            {
                // Each row is resolved from the container, so it gets the module's shared weighter
                // and a final score of 90*0.7+80*0.3 = 87.
                var row = shell.Container.Resolve<StudentMarksViewModel>();
                row.FillWithModel(new StudentMarksRecord { StudentId = "s" + i, Grade = 90, Score = 80 });
                panel.StudentStoresTemp.Add(row);
            }
            var changed = new List<string>();
            panel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            panel.ResetStudents(2);

            var rows = panel.StudentStores.Cast<StudentMarksViewModel>().ToList();
            Assert.Equal(Enumerable.Range(201, 50).Select(i => "s" + i), rows.Select(row => row.Model.StudentId));
            Assert.All(rows, row => Assert.Equal(90 * 0.7 + 80 * 0.3, row.FinalScore, 10));
            // Without this notification, a view bound to StudentStores would not pick up the new
            // page.
            Assert.Contains("StudentStores", changed);
        }
    }
}
