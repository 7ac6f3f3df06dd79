/*
 * Implements the total-score service interface without any network access. Fetching returns a task
 * that runs on a pool thread, waits half a second and yields 1000 records that are identical apart
 * from a sequential student id. Both setters return tasks that complete without doing anything, so
 * callers awaiting them never see an error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Client.CourseTabs.TotalScore.Interface;
using Model.WebApi;

namespace Client.CourseTabs.TotalScore.Service
{
    public class TotalScoreWebApiServiceForTest : ITotalScoreWebApiService
    {
        public Task<IEnumerable<StudentMarksRecord>> GetCourseTotalScore(string courseid, string termCode)
        {
            
            var task = Task.Factory.StartNew(new Func<IEnumerable<StudentMarksRecord>>(() =>
                {
                    // The pause delays completion, so code awaiting the task sees an asynchronous
                    // result rather than an immediate one.
                    Thread.Sleep(500);
                    var res = new List<StudentMarksRecord>();
                    // Ids run from 2014000001 for i = 0 up to 2014001000 for i = 999; every other
                    // field is the same fixed value.
                    for(int i=0;i<1000;++i)
                    {
                        res.Add(new StudentMarksRecord
                        {
                            StudentId = (2014000001 + i).ToString(),
                            StudentName = "李明",
                            AssignmentCnt = 10,
                            AssignmentSubmitCnt = 3,
                            AssignmentAverage = 88,
                            ClassCode = "3",
                            ForumPost = 18,
                            ForumReply = 12,
                            TestCnt = 0,
                            TestSubmitCnt = 3,
                            TestAvgGrade = 80,
                            CourseOnlineTotal = 3605
                            
                        });
                    }

                    return res;
                }));
            return task;

        }

        public Task SetCourseWeight(string courseid, double weight)
        {
            // StartNew still schedules an empty action, so the task completes on a pool thread
            // rather than being returned already finished.
            return Task.Factory.StartNew(() => { });
        }


        public Task SetStudentGradeScore(string courseid, string studentid, int grade, int score)
        {
            return Task.Factory.StartNew(() => { });
        }
    }
}
