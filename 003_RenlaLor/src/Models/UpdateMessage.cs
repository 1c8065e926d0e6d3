/*
 * Implements IMessage with a single Refresh flag set by the constructor and writable afterwards.
 */
using RenlaLor.Services;

namespace RenlaLor.Models
{
    public class UpdateMessage :IMessage
    {

        public UpdateMessage(bool refresh)
        {
            Refresh = refresh;
        }
        public bool Refresh { get; set; }
    }
}
