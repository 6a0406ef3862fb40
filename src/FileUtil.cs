using System.IO;
using System.Text;

/// <summary>
/// Reads and writes whole files, creating the folders on the way when saving.
/// </summary>
public class FileUtil
{
	private static readonly Encoding UTF8_NO_BOM = new UTF8Encoding(false);

	public static void SaveStringFile(string filePath, string content)
	{
		createFolder(filePath);
		File.WriteAllText(filePath, content, UTF8_NO_BOM);
	}

	/// <summary>
	/// The text of a UTF-8 file, or null when the file does not exist.
	/// </summary>
	public static string LoadStringFile(string filePath)
	{
		if (!File.Exists(filePath))
		{
			return null;
		}
		return File.ReadAllText(filePath, Encoding.UTF8);
	}

	public static void SaveFileByteArray(string filePath, byte[] data)
	{
		createFolder(filePath);
		File.WriteAllBytes(filePath, data);
	}

	private static void createFolder(string filePath)
	{
		string folder = Path.GetDirectoryName(filePath);
		if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
		{
			Directory.CreateDirectory(folder);
		}
	}
}
