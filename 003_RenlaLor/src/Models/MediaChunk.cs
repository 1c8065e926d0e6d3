/*
 * Holds one media chunk: a file handle, its data and a StartAt value, all kept as strings.
 */
namespace RenlaLor.Models
{
	public class MediaChunk
	{
		public string FileHandle { get; set; }

		public string Data { get; set; }

		public string StartAt { get; set; }
	}
}
