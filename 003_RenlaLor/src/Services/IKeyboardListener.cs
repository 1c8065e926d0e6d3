namespace RenlaLor.Services
{
    /// <summary>
    /// Sender type of the hardware scan-key messages ("KeyboardListener", "TRUE"/"FALSE") that
    /// MainActivity sends through MessagingCenter.
    /// </summary>
    public interface IKeyboardListener
    {
    }
}
