namespace RenlaLor.Services
{
    /// <summary>
    /// The installed app's version, read from the platform.
    /// </summary>
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
    }
}
