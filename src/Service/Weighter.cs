/*
 * Holds one integer percentage and derives two complementary fractions from it: OrdWeight is
 * Weight/100 and ExamWeight is the rest, so the default of 70 gives 0.7 and 0.3, up to
 * floating-point rounding.
 */
using System;
using Client.CourseTabs.TotalScore.Interface;
using Microsoft.Practices.Prism.ViewModel;

namespace Client.CourseTabs.TotalScore.Service
{
    public class Weighter : NotificationObject, IWeighter
    {
        private int _weight;
        public int Weight
        {
            get { return _weight; }
            set
            {
                // There is no range or equality check, so every assignment notifies the three
                // bound properties and raises WeightChanged with a null sender and null arguments.
                _weight = value;
                RaisePropertyChanged(() => Weight);
                RaisePropertyChanged(() => OrdWeight);
                RaisePropertyChanged(() => ExamWeight);
                var handler = WeightChanged;
                if(handler!=null)handler(null, null);
            }
        }

        public double OrdWeight
        {
            get { return Weight/100.0; }
        }

        public double ExamWeight
        {
            get { return 1.0 - Weight / 100.0; }
        }

        public event EventHandler WeightChanged;

        public Weighter()
        {
            Weight = 70;
        }
    }
}
