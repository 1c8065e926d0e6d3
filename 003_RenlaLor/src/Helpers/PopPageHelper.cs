/*
 * Declares an empty helper class whose constructor does nothing.
 */
namespace RenlaLor.Helpers
{
    public class PopPageHelper
    {
        public PopPageHelper()
        {
        }
    }
}
