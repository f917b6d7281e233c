// Stand-in for the ZipUtil plugin (native unzip on iOS and Android): System.IO.Compression unzips.
using System.IO.Compression;

public class ZipUtil
{
	/// <summary>
	/// Extracts every entry of the archive under location, replacing files already there.
	/// </summary>
	public static void Unzip (string zipFilePath, string location)
	{
		ZipFile.ExtractToDirectory (zipFilePath, location, true);
	}
}
