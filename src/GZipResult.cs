/*
 * Carries the outcome of a compression run as plain public fields: files, sizes, percentage, paths
 * and a cleanup flag.
 */
using System.IO.Compression;

namespace CompleteSetup
{
	public class GZipResult {
		public GZippedFile[] Files;
		public int FileCount;
		public long TempFileSize;
		public long ZipFileSize;
		public int CompressionPercent;
		public string TempFile;
		public string ZipFile;
		public bool TempFileDeleted;

		public GZipResult() {

		}
	}
}
