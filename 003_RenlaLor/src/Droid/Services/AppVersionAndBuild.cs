using RenlaLor.Droid.Services;
using RenlaLor.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(AppVersionAndBuild))]
namespace RenlaLor.Droid.Services
{
    /// <summary>
    /// The installed package's version name, from its manifest.
    /// </summary>
    public class AppVersionAndBuild : IAppVersionAndBuild
    {
        public string GetVersionNumber()
        {
            var context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }
    }
}
