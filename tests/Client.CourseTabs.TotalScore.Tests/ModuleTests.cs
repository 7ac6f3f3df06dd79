/*
 * Checks the module's registrations. Each service resolves to its concrete class and gives the
 * same instance on every resolve. The weighter starts at 70, which gives an ordinary share of 0.7
 * and an exam share of 0.3.
 */
using Client.CourseTabs.TotalScore.Interface;
using Client.CourseTabs.TotalScore.Service;
using Unity;
using Xunit;

namespace Client.CourseTabs.TotalScore.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void InitializeRegistersSharedServicesWithTheDefaultWeighting()
        {
            var container = new Shell().Container;

            var service = container.Resolve<ITotalScoreWebApiService>();
            var weighter = container.Resolve<IWeighter>();

            Assert.IsType<TotalScoreWebApiService>(service);
            Assert.Same(service, container.Resolve<ITotalScoreWebApiService>());
            Assert.IsType<Weighter>(weighter);
            Assert.Same(weighter, container.Resolve<IWeighter>());
            Assert.Equal(70, weighter.Weight);
            Assert.Equal(0.7, weighter.OrdWeight, 10);
            Assert.Equal(0.3, weighter.ExamWeight, 10);
        }
    }
}
