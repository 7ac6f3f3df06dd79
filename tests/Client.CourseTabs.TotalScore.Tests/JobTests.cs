/*
 * Tests what the panel does after a load: reweighting, editing a mark, a failed save, an edit made
 * on a thread whose synchronization context drops posted work, and exporting with and without
 * failure. Each test loads through Shell.Load, which answers GetCourse and then answers every
 * later request with an empty OK. So Requests[0] is always the GetCourse, and the saves a test
 * causes follow from index 1.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Client.CourseTabs.TotalScore.Interface;
using Client.CourseTabs.TotalScore.ViewModel;
using Model.WebApi;
using Unity;
using Xunit;

namespace Client.CourseTabs.TotalScore.Tests
{
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new JobTests for each test, so every test gets its own Shell, container
        /// and request list, and the global service locator is pointed at that Shell's container.
        /// </summary>
        private readonly Shell _shell = new Shell();

        private static StudentMarksViewModel Row(TotalScorePanelViewModel panel, int index)
        {
            return (StudentMarksViewModel)panel.StudentStores[index];
        }

        [Fact]
        public void ANewWeightingRecomputesEveryRowAndIsSaved()
        {
            var panel = _shell.Load(
                new StudentMarksRecord { StudentId = "s1", Grade = 90, Score = 80 },
                new StudentMarksRecord { StudentId = "s2", Grade = 50, Score = 100 });

            // The weighter is resolved from the same container as the panel, so setting it reaches
            // the loaded rows. A weight of 60 gives 90*0.6+80*0.4 = 86 for s1 and 50*0.6+100*0.4 =
            // 70 for s2.
            _shell.Container.Resolve<IWeighter>().Weight = 60;

            // The final scores are checked without waiting, so the recompute is expected to finish
            // before the Weight setter returns.
            Assert.Equal(90 * 0.6 + 80 * 0.4, Row(panel, 0).FinalScore, 10);
            Assert.Equal(50 * 0.6 + 100 * 0.4, Row(panel, 1).FinalScore, 10);
            // The save may arrive later than the recompute, so the test waits up to 5 s for it.
            Assert.True(SpinWait.SpinUntil(() => _shell.Requests.Count == 2, 5000));
            Assert.Equal(HttpMethod.Get, _shell.Requests[1].Method);
            // The weight is sent as the fraction 0.6, not as 60.
            Assert.Equal(Shell.Base + "MOOC/TotalScore/SetWeight/?courseid=c1&weight=0.6", _shell.Requests[1].RequestUri.ToString());
        }

        [Fact]
        public void EditingAMarkSavesBothMarksAndRecomputesTheFinalScore()
        {
            var row = Row(_shell.Load(new StudentMarksRecord { StudentId = "s1", Grade = 90, Score = 80 }), 0);

            // The POST is asserted without waiting, so the setter must reach the handler before it
            // returns. It sends the new grade with the unchanged score, 95 and 80, giving
            // 95*0.7+80*0.3 = 90.5 under the default weight.
            row.Grade = 95;
            Assert.Equal(HttpMethod.Post, _shell.Requests[1].Method);
            Assert.Equal(Shell.Base + "MOOC/TotalScore/SetStudentGradeScore/?courseid=c1&studentid=s1&grade=95&score=80", _shell.Requests[1].RequestUri.ToString());
            Assert.Equal(95 * 0.7 + 80 * 0.3, row.FinalScore, 10);

            row.Score = 60;
            // Editing the score sends both marks again, 95 and 60, and the final score becomes
            // 66.5+18 = 84.5.
            Assert.Equal(Shell.Base + "MOOC/TotalScore/SetStudentGradeScore/?courseid=c1&studentid=s1&grade=95&score=60", _shell.Requests[2].RequestUri.ToString());
            Assert.Equal(95 * 0.7 + 60 * 0.3, row.FinalScore, 10);
        }

        [Fact]
        public void AFailedSaveThrowsAndKeepsTheMark()
        {
            var row = Row(_shell.Load(new StudentMarksRecord { StudentId = "s1", Grade = 90, Score = 80 }), 0);
            // This is set after Load, so only the save gets the 500 answer.
            _shell.Answer = request => new HttpResponseMessage(HttpStatusCode.InternalServerError);

            // Any exception type passes, but the grade must stay at 90.
            Assert.ThrowsAny<Exception>(() => row.Grade = 95);
            Assert.Equal(90, row.Grade);
        }

        /// <summary>
        /// Drops every posted callback, so a continuation posted back to this context never runs.
        /// </summary>
        private class BlockedUiThread : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public void EditingAMarkOnABlockedUiThreadEnds()
        {
            var row = Row(_shell.Load(new StudentMarksRecord { StudentId = "s1", Grade = 90, Score = 80 }), 0);
            // The edit runs on a thread that has the dropping context. If the setter waited on
            // work posted back to that context, it would hang, and Join would time out after 5 s.
            var uiThread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new BlockedUiThread());
                row.Score = 70;
            }) { IsBackground = true };

            uiThread.Start();

            Assert.True(uiThread.Join(5000));
            Assert.Equal(70, row.Score);
        }

        [Fact]
        public void ExportWritesEveryRuleForEveryRow()
        {
            // CourseOnlineTotal 3605 seconds is expected as 01:00:05. The total 90*0.7+80*0.3 = 87
            // is expected as "87".
            var panel = _shell.Load(new StudentMarksRecord
            {
                StudentId = "s1", StudentName = "李明", ClassCode = "3", ForumPost = 18, ForumReply = 12,
                AssignmentSubmitCnt = 3, AssignmentCnt = 10, AssignmentAverage = 88.5, TestSubmitCnt = 2, TestCnt = 4,
                TestAvgGrade = 80, CourseOnlineTotal = 3605, Grade = 90, Score = 80
            });

            panel.ExportCommand.Execute(null);

            // There are fifteen headers in a fixed order. The submitted count comes before the
            // total count for both assignments and tests, and the values on the next line follow
            // the same order.
            Assert.Equal(new[] { "学号", "姓名", "班级", "论坛发帖", "论坛回帖", "作业提交数", "作业总数", "提交平均分", "测验提交数", "测验总数", "测验平均分", "课堂在线时长", "平时成绩", "期末成绩", "总成绩" }, _shell.Exported[0]);
            Assert.Equal(new[] { "s1", "李明", "3", "18", "12", "3", "10", "88.5", "2", "4", "80", "01:00:05", "90", "80", "87" }, _shell.Exported[1]);
        }

        [Fact]
        public void AFailedExportIsShownAndLogged()
        {
            var panel = _shell.Load(new StudentMarksRecord { StudentId = "s1" });
            // This makes Shell.ExportToXlsx throw. Execute must still return normally, or the test
            // fails at this call.
            _shell.ExportFailure = new IOException("file locked");
            // A fresh temp file keeps this test's log apart from client.log and from earlier runs.
            PublishLogger.LogCls.LogPath = Path.GetTempFileName();

            panel.ExportCommand.Execute(null);

            Assert.Equal(new[] { "目标文件正在被使用,导出失败" }, _shell.Messages);
            Assert.Contains("file locked", File.ReadAllText(PublishLogger.LogCls.LogPath));
        }
    }
}
