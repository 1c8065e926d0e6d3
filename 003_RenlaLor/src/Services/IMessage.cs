namespace RenlaLor.Services
{
    /// <summary>
    /// A message that view models publish to each other through the messenger.
    /// </summary>
    public interface IMessage
    {
    }
}
