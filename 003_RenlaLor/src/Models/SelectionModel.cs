/*
 * Pairs a display name with the command to run when that entry is tapped.
 */
using System.Windows.Input;

namespace RenlaLor.Models
{
    public class SelectionModel
    {
        public string SelectionName { get; set; }

        public ICommand TappedCommand { get; set; }
    }
}
