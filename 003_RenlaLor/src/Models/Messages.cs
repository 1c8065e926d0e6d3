/*
 * Pairs a message text with a success flag; neither property raises change notifications.
 */
namespace RenlaLor.Models
{
    public class Messages
    {
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
