/*
 * Backs a course grades tab. When the tab is navigated to, it fetches the current course's score
 * entries from the total-score service, wraps each in a StudentMarksViewModel in StudentStores,
 * and computes every row's final score from the weighter's exam and ordinary weights. When the
 * weighter raises WeightChanged, all rows are recomputed and the ordinary weight is saved for the
 * course. Export hands the Rules column extractors and the current StudentStores to the exporter.
 * A separate paging path keeps all rows in StudentStoresTemp and copies one page at a time into
 * StudentStores, tracking its counters in static fields shared by every instance.
 */
using Client.CourseTabs.TotalScore.Interface;
using Model;
using Model.Behavior;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Client.CourseTabs.TotalScore.ViewModel;
using Microsoft.Practices.ServiceLocation;
using Client.Resources;

namespace Client.CourseTabs.TotalScore
{
    /// <summary>
    /// 课程成绩
    /// </summary>
    public class TotalScorePanelViewModel : NotificationObject, IBusy, ICourseTabItemViewModel
    {
        #region 成员变量（多分页数据 计数 实例 等）
        private readonly ITotalScoreWebApiService _totalScoreWebApiService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly IWeighter _weighter;
        private readonly IClientReportingService _clientReportingService;
        private readonly IExporter _exporter;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private bool _isBusy;

        /// <summary>
        /// Points at the most recently constructed instance, because the constructor overwrites it
        /// each time; being static, every caller sees the same reference.
        /// </summary>
        public static TotalScorePanelViewModel totalScorePanelViewModelInstance = null;

        /// <summary>
        /// 混合分页
        /// </summary>
        public static int size = 100;
        /// <summary>
        /// Paging counters are static and so shared by all instances; ResetStudents sets them from
        /// StudentStoresTemp, and InitPages sets them back to zero with size back to 100.
        /// </summary>
        public static int totalNum = 0;
        public static int pageNum = 0;
        public static int currentPage = 0;

        /// <summary>
        /// 每一个成绩分页
        /// </summary>
        private ObservableCollection<object> _studentStores;
        /// <summary>
        /// Rows currently shown and exported; ReCount and the Rules extractors cast each item to
        /// StudentMarksViewModel, so only that type may be added. Replacing the collection raises
        /// PropertyChanged so bound views pick up the new instance.
        /// </summary>
        public ObservableCollection<object> StudentStores
        {
            get { return _studentStores; }
            set
            {
                _studentStores = value;
                RaisePropertyChanged(() => StudentStores);
            }
        }

        /// <summary>
        /// 存储全部页 用于重新分页加载
        /// </summary>
        private ObservableCollection<object> _studentStoresTemp;
        /// <summary>
        /// Holds every row for paging; ResetStudents reads each item's Model dynamically, so items
        /// must expose a Model property. Its setter raises no change notification.
        /// </summary>
        public ObservableCollection<object> StudentStoresTemp
        {
            get { return _studentStoresTemp; }
            set { _studentStoresTemp = value; }
        }

        /// <summary>
        /// 需要导出的规则
        /// </summary>
        private List<KeyValuePair<string, Func<object, string>>> _rules;
        /// <summary>
        /// Each pair is an export column header and a function turning one row into that column's
        /// text; the list is passed whole to the exporter with StudentStores. The total column
        /// reads FinalScore, which ReCount sets, so exported totals reflect the weights at the last
        /// recompute.
        /// </summary>
        public List<KeyValuePair<string, Func<object, string>>> Rules
        {
            get { return _rules; }
            set { _rules = value; }
        }
        #endregion
        #region 构造（自动机 规则集合）

        public TotalScorePanelViewModel(ITotalScoreWebApiService totalScoreWebApiService, IMetroMessageBoxService metroMessageBoxService, IWeighter weighter, IClientReportingService clientReportingService, IExporter exporter, ICourseCenterBusinessService courseCenterBusinessService)
        {
            // 各种实例
            StudentStores = new ObservableCollection<object>();
            _totalScoreWebApiService = totalScoreWebApiService;
            _metroMessageBoxService = metroMessageBoxService;
            _weighter = weighter;
            _clientReportingService = clientReportingService;
            _exporter = exporter;
            _courseCenterBusinessService = courseCenterBusinessService;
            totalScorePanelViewModelInstance = this;
            // The subscription ties this instance to the weighter's event, so every weight change
            // recomputes the rows and saves the ordinary weight for the current course.
            _weighter.WeightChanged += _weighter_WeightChanged;

            // One converter instance is captured by the online-time extractor and reused for every
            // exported row; its Convert is called with null target type, parameter and culture.
            var converter = new LongTimeSpanConverter();

            // 构造规则
            Rules = new List<KeyValuePair<string, Func<object, string>>> {
                    //部分 属性已经存在，可以直接取
                    new KeyValuePair<string, Func<object, string>>("学号",d=>{return ((StudentMarksViewModel)d).Model.StudentId;}),
                    new KeyValuePair<string, Func<object, string>>("姓名",d=>{return ((StudentMarksViewModel)d).Model.StudentName;}),
                    new KeyValuePair<string, Func<object, string>>("班级",d=>{return ((StudentMarksViewModel)d).Model.ClassCode;}),
                    new KeyValuePair<string, Func<object, string>>("论坛发帖",d=>{return ((StudentMarksViewModel)d).Model.ForumPost.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("论坛回帖",d=>{return ((StudentMarksViewModel)d).Model.ForumReply.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("作业提交数",d=>{return ((StudentMarksViewModel)d).Model.AssignmentSubmitCnt.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("作业总数",d=>{return ((StudentMarksViewModel)d).Model.AssignmentCnt.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("提交平均分",d=>{return ((StudentMarksViewModel)d).Model.AssignmentAverage.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("测验提交数",d=>{return ((StudentMarksViewModel)d).Model.TestSubmitCnt.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("测验总数",d=>{return ((StudentMarksViewModel)d).Model.TestCnt.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("测验平均分",d=>{return ((StudentMarksViewModel)d).Model.TestAvgGrade.ToString(CultureInfo.InvariantCulture);}),
                    new KeyValuePair<string, Func<object, string>>("课堂在线时长",d=>{ return converter.Convert(((StudentMarksViewModel)d).Model.CourseOnlineTotal,null,null,null).ToString();}),
                    //部分 属性存在一些加权等计算，需要导出程序计算后传值
                    new KeyValuePair<string, Func<object, string>>("平时成绩",d=>((StudentMarksViewModel)d).Model.Grade.ToString(CultureInfo.InvariantCulture)),
                    new KeyValuePair<string, Func<object, string>>("期末成绩",d=>((StudentMarksViewModel)d).Model.Score.ToString(CultureInfo.InvariantCulture)),
                    new KeyValuePair<string, Func<object, string>>("总成绩",d=>((StudentMarksViewModel)d).FinalScore.ToString(CultureInfo.InvariantCulture)),
                };

            ExportCommand = new DelegateCommand(ExportToXlsx);
        }
        /// <summary>
        /// 重新计算每一行，并保存课程权重
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void _weighter_WeightChanged(object sender, EventArgs e)
        {
            // Rows are recomputed locally before the save, so displayed totals change even if
            // saving fails. Only OrdWeight is sent; ExamWeight is not passed to the service.
            ReCount();
            try
            {
                // CurrentCourse is read from the business service at this moment, so the weight is
                // saved for whichever course is current when the event fires.
                await _totalScoreWebApiService.SetCourseWeight(CurrentCourse.Model.Id, _weighter.OrdWeight);
            }
            catch (Exception ex)
            {
                // As an async void handler it must not let exceptions escape; failures are
                // reported and logged, and the recomputed totals stay as they are.
                _clientReportingService.ReportError("保存成绩权重时发生了错误");
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<TotalScorePanelViewModel._weighter_WeightChanged>__________" + ex.Message);
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        private void ReCount()
        {
            foreach (StudentMarksViewModel student in StudentStores)
            {
                // Example: Score 80, Grade 90, ExamWeight 0.6 and OrdWeight 0.4 give 48 + 36 = 84.
                // The foreach cast throws if any row is not a StudentMarksViewModel.
                student.FinalScore = student.Score * _weighter.ExamWeight + student.Grade * _weighter.OrdWeight;
            }
        }
        /// <summary>
        /// 导出方法
        /// </summary>
        private void ExportToXlsx()
        {
            try
            {
                // Exports only the rows in StudentStores, which on the paging path is the current
                // page rather than all of StudentStoresTemp.
                _exporter.ExportToXlsx(Rules, StudentStores);
            }
            catch(Exception ex)
            {
                // The same file-in-use message is shown whatever exception occurs; the actual
                // exception message goes only to the log.
                _metroMessageBoxService.ShowTextMessage("目标文件正在被使用,导出失败");
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<TotalScorePanelViewModel.ExportToXlsx>__________" + ex.Message);

            }
        }
        #endregion

        public string Header => "成绩";

        public TabEnum Tab
        {
            get { return TabEnum.CourseTotalScore; }
        }

        /// <summary>
        /// 导出
        /// </summary>
        private DelegateCommand _exportCommand;

        public DelegateCommand ExportCommand
        {
            get { return _exportCommand; }
            set { _exportCommand = value; }
        }
        public CourseViewModel CurrentCourse {
            // Not cached: each read returns the service's current course, which can change while a
            // load is awaiting its response.
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        public IWeighter Weighter
        {
            get { return _weighter; }
        }

        //自动机 要求被实现
        public void OnTabNavigated()
        {
            UpdateCourseTotalScore();
        }
        /// <summary>
        /// 调用成绩接口获得数据源
        /// </summary>
        private async void UpdateCourseTotalScore()
        {
            // Only one load runs at a time; a navigation during a load is ignored rather than
            // queued, and a course switched meanwhile is loaded when the running load ends.
            if (IsBusy) return;
            IsBusy = true;
            var courseSwitched = false;
            try
            {
                // The course id is captured before the await so it can be compared with the course
                // that is current once the response arrives.
                var currentCourseId = CurrentCourse.Model.Id;
                var entries = await _totalScoreWebApiService.GetCourseTotalScore(CurrentCourse.Model.Id, CurrentCourse.Model.TermCode);

                // The list is cleared before the switch check, so on a switch it stays empty until
                // the follow-up load started in finally fills it.
                StudentStores.Clear();
                //处理控件未关闭，切换课程产生冲突
                courseSwitched = currentCourseId != CurrentCourse.Model.Id;
                // Returning here still runs finally, which clears IsBusy first and then starts a
                // load for the new course; clearing it first is what lets that call pass the busy
                // guard.
                if (courseSwitched) return;

                foreach (var item in entries)
                {
                    // Each row is a new view model from the service locator filled from one entry;
                    // ReCount then applies the current weights to all rows at once.
                    var stu = ServiceLocator.Current.GetInstance<StudentMarksViewModel>();
                    stu.FillWithModel(item);
                    StudentStores.Add(stu);
                }
                ReCount();
            }
            catch(Exception ex)
            {
                _clientReportingService.ReportError("获取学生成绩列表时发生了错误");
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<TotalScorePanelViewModel.UpdateCourseTotalScore>__________" + ex.Message);
            }
            finally
            {
                IsBusy = false;
                if (courseSwitched) UpdateCourseTotalScore();
            }
        }
        #region 实现IBusy接口
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                _isBusy = value;
                // Raises PropertyChanged so bound views can follow the load state; only this class
                // can set it.
                RaisePropertyChanged(() => IsBusy);
            }
        }
        #endregion 实现IBusy接口

        #region 分页属性
        private string _pagesNum;
        
        /// <summary>
        /// Page count as text for binding; the setter notifies on every assignment.
        /// </summary>
        public string PagesNum
        {
            get { return _pagesNum; }
            set {
                _pagesNum = value;
                RaisePropertyChanged(() => PagesNum);
            }
        }

        private string _currentPagesNum;

        public string CurrentPagesNum
        {
            get { return _currentPagesNum; }
            set
            {
                _currentPagesNum = value;
                RaisePropertyChanged(() => CurrentPagesNum);
            }
        }

        #endregion 分页属性

        #region 分页方法（调用时一定要先初始化再重置学生列表）
        /// <summary>
        /// 初始化
        /// </summary>
        public void InitPages()
        {
            size = 100;
            totalNum = 0;
            pageNum = 0;
            currentPage = 0;
            // New collection instances are assigned rather than cleared, so views bound to
            // StudentStores are notified through its setter, while StudentStoresTemp's setter
            // notifies nobody.
            this.StudentStores = new ObservableCollection<object>();
            this.StudentStoresTemp = new ObservableCollection<object>();
        }
        /// <summary>
        /// 重置学生列表方法 Animate动画面板此方法在动画执行完毕事件内调用
        /// </summary>
        public void ResetStudents(int thePage)
        {
            try
            {
                StudentStores = new ObservableCollection<object>();

                totalNum = StudentStoresTemp.Count;
                // Integer division: 250 rows give pageNum 2, though a partial page at index 2 also
                // exists.
                pageNum = StudentStoresTemp.Count / size;

                currentPage = thePage;

                for (int i = 0; i < size; i++)
                {
                    // Stops at the end of the data on the last partial page: with 250 rows and
                    // page 2, rows 200 to 249 are copied and the loop breaks at i 50, where 200 +
                    // 50 equals totalNum.
                    if (size * currentPage + i == totalNum)
                    {
                        break;
                    }
                    var student = ServiceLocator.Current.GetInstance<StudentMarksViewModel>();
                    // A fresh view model is built from the stored row's Model instead of reusing
                    // the stored row; the dynamic read means the item's static type does not
                    // matter.
                    student.FillWithModel(((dynamic)StudentStoresTemp[size * currentPage + i]).Model);
                    StudentStores.Add(student);
                }
                // Applies the current weights to the new page, since FinalScore on these fresh
                // rows is set only here.
                ReCount();
            }
            catch (Exception ex)
            {
                // Any exception is only logged; StudentStores keeps the rows added before it was
                // thrown.
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<TotalScorePanelViewModel.ResetStudents>__________" + ex.Message);
            }
        }
        #endregion 分页方法
    }
}
