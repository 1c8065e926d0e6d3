/*
 * Holds a primary and a secondary text line for one list entry.
 */
namespace RenlaLor.Models
{
	public class ListItemModel
	{
		public string Primary { get; set; }

		public string Secondary { get; set; }
	}
}
