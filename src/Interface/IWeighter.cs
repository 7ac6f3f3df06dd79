/*
 * Supplies an integer Weight, the OrdWeight and ExamWeight multipliers, and a WeightChanged event.
 */
using System;
using Client.Infrastructure.ViewModel;

namespace Client.CourseTabs.TotalScore.Interface
{
    public interface IWeighter
    {
        int Weight { get; set; }
        double OrdWeight { get; }
        double ExamWeight { get; }
        event EventHandler WeightChanged;
    }
}
