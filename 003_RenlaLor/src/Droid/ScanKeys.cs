namespace RenlaLor.Droid
{
    /// <summary>
    /// Android key codes of the keys that work as the scan trigger.
    /// </summary>
    public enum ScanKeys
    {
        Softkeyleft = 1,
        W = 51,
        X = 52
    }
}
