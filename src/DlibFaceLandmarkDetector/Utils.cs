using System.IO;

namespace DlibFaceLandmarkDetector
{
	/// <summary>
	/// Utils.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Gets the file path.
		/// </summary>
		/// <returns>The file path, or "" when the asset cannot be read.</returns>
		/// <param name="filename">Filename.</param>
		public static string getFilePath (string filename)
		{

			string srcPath = UnityEngine.Application.streamingAssetsPath + "/" + filename;
			string dstPath = UnityEngine.Application.persistentDataPath + "/dlibfacelandmarkdetector/" + filename;
			// Read through WWW, since packaged streaming assets may not be reachable by File APIs
			// on every platform.
			UnityEngine.WWW wwwSrcPath = new UnityEngine.WWW (srcPath);
			// Blocks the calling thread until the read finishes.
			while (!wwwSrcPath.isDone) {
			}
			// A missing or unreadable asset gives no path, and nothing is written.
			if (!string.IsNullOrEmpty (wwwSrcPath.error)) {
				wwwSrcPath.Dispose ();
				return "";
			}

			if (!Directory.Exists (Path.GetDirectoryName (dstPath))) {
				Directory.CreateDirectory (Path.GetDirectoryName (dstPath));
			}

			bool isCopy = false;
			if (File.Exists (dstPath)) {
				FileInfo fi = new FileInfo (dstPath);
				// Only size is compared, so a changed file of equal length is not recopied.
				if (wwwSrcPath.bytes.Length != fi.Length) {
					isCopy = true;
				}
			} else {
				isCopy = true;
			}

			if (isCopy) {
				File.WriteAllBytes (dstPath, wwwSrcPath.bytes);
			}
			wwwSrcPath.Dispose ();

			return dstPath;
		}

		/// <summary>
		/// Sets the debug mode.
		/// </summary>
		/// <param name="debugMode">If set to <c>true</c> debug mode.</param>
		public static void setDebugMode (bool debugMode)
		{
		}
	}
}
