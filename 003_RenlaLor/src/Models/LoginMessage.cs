/*
 * Plain holder pairing a success flag with message text; no behavior.
 */
namespace RenlaLor.Models
{
    public class LoginMessage
    {
        public string Message { get; set; }
        public bool Success { get; set; }

    }
}
