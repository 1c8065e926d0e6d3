namespace RenlaLor.Models
{
    /// <summary>
    /// Entries of the side menu, by their id.
    /// </summary>
    public enum EMenuOptions
    {
        Settings,
        Logout,
        Print
    }
}
