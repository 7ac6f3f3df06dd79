/*
 * Asynchronous web calls that fetch a course's student mark records for a term, set a course
 * weight, and save one student's grade and score.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Model.WebApi;

namespace Client.CourseTabs.TotalScore.Interface
{
    public interface ITotalScoreWebApiService
    {
        Task<IEnumerable<StudentMarksRecord>> GetCourseTotalScore(string courseid,string termCode);
        Task SetCourseWeight(string courseid, double weight);
        Task SetStudentGradeScore(string courseid,string studentid,int grade,int score);
    }
}
