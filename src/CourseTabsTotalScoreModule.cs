/*
 * Registers the total-score web API service and the weighter in the Unity container with
 * container-controlled lifetimes when Prism initializes the module, so each later resolve of
 * either interface returns the same instance.
 */
using Client.CourseTabs.TotalScore.Interface;
using Client.CourseTabs.TotalScore.Service;
using Client.Infrastructure.Service;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;


namespace Client.CourseTabs.TotalScore
{
    public class CourseTabsTotalScoreModule : IModule
    {
        private readonly IUnityContainer _container;

        public CourseTabsTotalScoreModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {

            _container.RegisterType<ITotalScoreWebApiService, TotalScoreWebApiService>(new ContainerControlledLifetimeManager());
            // One shared Weighter lets every consumer see the same Weight and subscribe to the
            // same WeightChanged event.
            _container.RegisterType<IWeighter, Weighter>(new ContainerControlledLifetimeManager());

        }
    }
}
