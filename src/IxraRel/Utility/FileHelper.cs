/*
 * Writes text or bytes to a file inside a folder, creating the folder first if it is absent. The
 * path is joined with the platform separator, and any existing file is overwritten.
 */
using System.IO;

public static class FileHelper
{
	public static void WriteToFile(string path, string fileName, string content)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		File.WriteAllText(path + Path.DirectorySeparatorChar + fileName, content);
	}

	public static void WriteToFile(string path, string fileName, byte[] content)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		File.WriteAllBytes(path + Path.DirectorySeparatorChar + fileName, content);
	}
}
