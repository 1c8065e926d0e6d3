/*
 * Pairs a Power display string with an integer Value.
 */
namespace RenlaLor.Models
{
	public class PowerModel
	{
		public string Power { get; set; }

		public int Value { get; set; }
	}
}
