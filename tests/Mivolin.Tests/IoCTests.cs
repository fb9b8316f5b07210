using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Presenters;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    [Collection("Registry and container")]
    public class IoCTests
    {
        private class PreferencesView : IPreferences_View
        {
            public string DefaultMerchantID { get; set; }
            public string DefaultTerminalID { get; set; }
            public string PosName { get; set; }
            public string PrinterType { get; set; }
            public string KeyStatus { get; set; }
            public bool VerifyButtonEnabled { get; set; }
            public void SetDefaultPosName() { PosName = "till"; }
            public void ShowMessage(string message) { }
            public void StartPairing() { }
            public void VerifyPairing() { }
            public void HideCancelUpload() { }
        }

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
