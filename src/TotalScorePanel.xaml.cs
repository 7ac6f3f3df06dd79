/*
 * Code-behind for a course tab view whose DataContext is the view model it receives. It exposes
 * Rules, a list of predicates for the tab, and sorts the score list when a column header is
 * clicked. It also moves a page index kept in static members of the view model, copying it as
 * one-based numbers into a shared progress view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Client.CourseTabs.TotalScore.Interface;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Regions;

namespace Client.CourseTabs.TotalScore
{
    /// <summary>
    /// TotalScorePanel.xaml 的交互逻辑
    /// </summary>
    [ViewSortHint("70")]
    public partial class TotalScorePanel : ICourseMainPageTabItemView
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ILoginBusinessService _loginBusinessService;
        public TotalScorePanel(TotalScorePanelViewModel totalScorePanelViewModel, ICourseCenterBusinessService courseCenterBusinessService, ILoginBusinessService loginBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _loginBusinessService = loginBusinessService;
            InitializeComponent();
            DataContext = totalScorePanelViewModel;
            // Both predicates read the current login region and the current course each time they
            // are invoked, not at construction, so they reflect whatever is current when
            // evaluated.
            Rules = new List<Func<bool>>
            {
                () => _loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("TotalScorePanel"),
                    () => _courseCenterBusinessService.CurrentCourse.IsAboveAssistant
            };
            
        }
        /// <summary>
        /// Kept between clicks so that a second click on the same header flips the direction and
        /// the arrow can be removed from the previous header.
        /// </summary>
        GridViewColumnHeader _lastHeaderClicked = null;
        ListSortDirection _lastDirection = ListSortDirection.Ascending;

        void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorting the default collection view reorders the display without touching the
            // underlying list; clearing first keeps a single sort key, so a new column replaces
            // the old order instead of adding a tie-breaker.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(Scorelist.ItemsSource);
            dataView.SortDescriptions.Clear();
            dataView.SortDescriptions.Add(new SortDescription(sortBy, direction));
            dataView.Refresh();
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                // The padding header fills the space right of the last column and has no column to
                // sort.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    ListSortDirection direction;
                    // A different header always starts ascending, and the same header alternates:
                    // first click ascending, second descending, third ascending.
                    if (headerClicked != _lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (_lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    Binding columnBinding = headerClicked.Column.DisplayMemberBinding as Binding;
                    // A column shown through a template rather than DisplayMemberBinding has no
                    // property path, so the click is ignored and the remembered header and
                    // direction stay unchanged.
                    if (columnBinding == null)
                        return;
                    // The binding path is the property name the sort description orders by.
                    string sortBy = columnBinding.Path.Path;

                    Sort(sortBy, direction);
                    //上下箭头

                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClicked.Column.HeaderTemplate = Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    }

                    // Remove arrow from previously sorted header
                    if (_lastHeaderClicked != null && _lastHeaderClicked != headerClicked)
                    {
                        _lastHeaderClicked.Column.HeaderTemplate = null;
                    }


                    _lastHeaderClicked = headerClicked;
                    _lastDirection = direction;
                }
            }
        }
        public List<Func<bool>> Rules
        {
            get;
            set;
        }

        public void SetText()
        {
            // The static page index is zero-based while the shown numbers are one-based, e.g.
            // currentPage 0 with pageNum 4 shows page 1 of 5.
            ProgressClassViewModel.instanceProgressClassViewModel.CurrentPagesNum = TotalScorePanelViewModel.currentPage + 1;
            ProgressClassViewModel.instanceProgressClassViewModel.PagesNum = TotalScorePanelViewModel.pageNum + 1;
        }

        private void btnLastPage_Click(object sender, RoutedEventArgs e)
        {
            // The index stays at or above 0, so Previous on the first page leaves the display
            // unchanged.
            if (TotalScorePanelViewModel.currentPage <= 0)
                return;
            TotalScorePanelViewModel.currentPage--;
            SetText();
        }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // pageNum is treated as the last zero-based index, so with pageNum 4 the index stops
            // at 4, the fifth page.
            if (TotalScorePanelViewModel.currentPage >= TotalScorePanelViewModel.pageNum)
                return;
            TotalScorePanelViewModel.currentPage++;
            SetText();
        }
    }
}
