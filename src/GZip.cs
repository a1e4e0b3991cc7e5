using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CompleteSetup
{
	/// <summary>
	/// Reads the installer's archives. An archive is a GZip stream that holds, once decompressed,
	/// the number of files (Int32), then for each file: its path relative to the install folder
	/// (a string as BinaryWriter writes it: the UTF-8 byte count as a 7-bit encoded integer, then
	/// the bytes), its length (Int64) and its bytes.
	/// </summary>
	public class GZip
	{
		/// <summary>
		/// Unpacks srcFolder + zipFileName into destFolder + zipFileName + ".tmp", which holds the
		/// files' bytes one after another, and returns the files in that order.
		/// </summary>
		public static List<GZippedFile> GetCompressedFiles(string srcFolder, string destFolder, string zipFileName, bool deleteTemp)
		{
			List<GZippedFile> files = new List<GZippedFile>();
			string tempFile = destFolder + zipFileName + ".tmp";
			using (BinaryReader reader = new BinaryReader(new GZipStream(File.OpenRead(srcFolder + zipFileName), CompressionMode.Decompress), Encoding.UTF8))
			using (FileStream temp = new FileStream(tempFile, FileMode.Create))
			{
				int count = reader.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					GZippedFile file = new GZippedFile();
					file.RelativePath = reader.ReadString();
					file.Length = reader.ReadInt64();
					CopyBytes(reader.BaseStream, temp, file.Length);
					files.Add(file);
				}
			}
			if (deleteTemp)
			{
				File.Delete(tempFile);
			}
			return files;
		}

		/// <summary>
		/// Writes the next length bytes of the stream to path.
		/// </summary>
		public static void WriteToFile(FileStream fs, long length, string path, bool createFolder, bool append)
		{
			if (createFolder)
			{
				SetupUtils.CreateParentDirectory(path);
			}
			using (FileStream output = new FileStream(path, append ? FileMode.Append : FileMode.Create))
			{
				CopyBytes(fs, output, length);
			}
		}

		private static void CopyBytes(Stream input, Stream output, long length)
		{
			byte[] buffer = new byte[81920];
			while (length > 0)
			{
				int read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, length));
				if (read == 0)
				{
					throw new EndOfStreamException();
				}
				output.Write(buffer, 0, read);
				length -= read;
			}
		}
	}

	/// <summary>
	/// A file in an archive: its path relative to the install folder, and its length.
	/// </summary>
	public class GZippedFile
	{
		public string RelativePath;
		public long Length;
	}
}
