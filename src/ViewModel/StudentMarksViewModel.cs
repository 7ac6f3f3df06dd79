/*
 * Wraps one student's marks record for editing in the course total-score view. FillWithModel must
 * supply the record before Grade or Score is read or set. Setting either one first saves both
 * values through the web service and blocks until that finishes. It then updates the record and
 * recomputes FinalScore from the weighter's OrdWeight and ExamWeight.
 */
using Client.CourseTabs.TotalScore.Interface;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;

namespace Client.CourseTabs.TotalScore.ViewModel
{
    public class StudentMarksViewModel : NotificationObject
    {
        private readonly ITotalScoreWebApiService _totalScoreWebApiService;
        private readonly IWeighter _weighter;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        public CourseViewModel CurrentCourse
        {
            get
            {
                return _courseCenterBusinessService.CurrentCourse;
            }
        }
        public StudentMarksViewModel(ITotalScoreWebApiService totalScoreWebApiService, IWeighter weighter, ICourseCenterBusinessService courseCenterBusinessService)
        {
            _totalScoreWebApiService = totalScoreWebApiService;
            _weighter = weighter;
            _courseCenterBusinessService = courseCenterBusinessService;
        }

        public StudentMarksRecord Model { get; set; }
        public int Grade
        {
            get
            {
                return Model.Grade;
            }
            set
            {
                // The current Score is sent with the new grade because the call takes both values.
                // If the save throws, Wait rethrows it inside an AggregateException, and the
                // record and FinalScore stay unchanged.
                _totalScoreWebApiService.SetStudentGradeScore(_courseCenterBusinessService.CurrentCourse.Model.Id, Model.StudentId, value, Model.Score).Wait();
                Model.Grade = value;
                // This is a weighted sum: Grade 80 and Score 90 with OrdWeight 0.3 and ExamWeight
                // 0.7 give 24 + 63 = 87.
                FinalScore = Model.Grade * _weighter.OrdWeight + Score * _weighter.ExamWeight;
                RaisePropertyChanged(() => Grade);
                RaisePropertyChanged(() => FinalScore);
            }
        }
        
        public int Score
        {
            get
            {
                return Model.Score;
            }
            set
            {
                _totalScoreWebApiService.SetStudentGradeScore(_courseCenterBusinessService.CurrentCourse.Model.Id, Model.StudentId, Model.Grade, value).Wait();
                Model.Score = value;
                // Score reads Model.Score, which was just updated, so the new value is used.
                FinalScore = Model.Grade * _weighter.OrdWeight + Score * _weighter.ExamWeight;
                RaisePropertyChanged(() => Score);
                RaisePropertyChanged(() => FinalScore);
            }
        }

        /// <summary>
        /// FillWithModel does not set this, so it keeps its previous value (0 at first) until Grade
        /// or Score is assigned.
        /// </summary>
        private double _finalScore;
        public double FinalScore
        {
            get
            {
                return _finalScore;
            }
            set
            {
                _finalScore = value;
                RaisePropertyChanged(() => FinalScore);
            }
        }
        /// <summary>
        /// Please use the model to fill the view model.
        /// </summary>
        public void FillWithModel(StudentMarksRecord student)
        {
            Model = student;
        }
    }
}
