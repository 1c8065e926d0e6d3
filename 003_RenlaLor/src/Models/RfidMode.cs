/*
 * Pairs a Mode display string with an integer Value.
 */
namespace RenlaLor.Models
{
	public class RfidMode
	{
		public string Mode { get; set; }

		public int Value { get; set; }
	}
}
