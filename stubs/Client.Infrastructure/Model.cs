// Stand-in for the shell's model types that the module names; the shell itself is not rebuilt.
using System.Collections.Generic;

namespace Model
{
    public enum TabEnum
    {
        CourseTotalScore
    }

    public class CourseModel
    {
        public string Id { get; set; }
        public string TermCode { get; set; }
    }

    public class RegionModel
    {
        public List<string> CourseTabModules { get; set; }
    }
}

namespace Model.Behavior
{
    public interface IBusy
    {
        bool IsBusy { get; }
    }
}

namespace Model.WebApi
{
    public class StudentMarksRecord
    {
        public string StudentId { get; set; }
        public string StudentName { get; set; }
        public string ClassCode { get; set; }
        public int ForumPost { get; set; }
        public int ForumReply { get; set; }
        public int AssignmentCnt { get; set; }
        public int AssignmentSubmitCnt { get; set; }
        public double AssignmentAverage { get; set; }
        public int TestCnt { get; set; }
        public int TestSubmitCnt { get; set; }
        public double TestAvgGrade { get; set; }
        /// <summary>Seconds online.</summary>
        public long CourseOnlineTotal { get; set; }
        public int Grade { get; set; }
        public int Score { get; set; }
    }
}
