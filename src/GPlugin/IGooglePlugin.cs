/*
 * Declares the calls a platform plugin answers: setup with or without a URL, an initialized check,
 * service activation, a delayed execute, opening Google+, banner and interstitial ad setup, and a
 * test-device flag.
 */
namespace GPlugin
{
    /// <summary>
    /// Platform side of GooglePlugin; GooglePlugin_Android implements it.
    /// </summary>
    public interface IGooglePlugin
    {
        void init(string url);
        void init();
        bool IsInitialized();
        void activeService();
        void execute(long delay);
        void showGooglePlus(string appUrl);
        void showGooglePlus();
        void setupPackageNameActive(string bannerPackage, string interPackage);
        void setupBanner(string bannerId, long showTime, long hideTime, long bannerDelay);
        void setupIntersititial(string interId, long delay, long period);
        void setDeviceTest(bool isDeviceTest);
    }
}
