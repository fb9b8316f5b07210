/*
 * Checks that IoC, once initialised with a Windsor container, resolves a presenter bound to a
 * given view and finds a registered component by its name.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Presenters;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, which matters because IoC.Initialise
    /// replaces the container that IoC holds for every caller.
    /// </summary>
    [Collection("Registry and container")]
    public class IoCTests
    {
        [Fact]
        public void ResolvePresenter_HandsTheViewByNameAndGetFacilityFindsByKey()
        {
            var config = new TestConfigurationProvider { DefaultMerchantID = "100" };
            IoC.Initialise(new WindsorContainer().Register(
                Component.For<IMivolinConfigurationProvider>().Instance(config).Named("config"),
                Component.For<Preferences_Presenter>().LifestyleTransient()));
            var view = new PreferencesView();

            IoC.ResolvePresenter<Preferences_Presenter>(view).FormLoaded();

            Assert.Equal("100", view.DefaultMerchantID);
            Assert.Equal("No key set", view.KeyStatus);
            Assert.Same(config, IoC.GetFacility<IMivolinConfigurationProvider>("config"));
        }
    }
}
