/*
 * Lets game code reach native device features from any build target. Each public method checks
 * whether the app runs on iOS or Android and only then forwards its arguments to the
 * SSCInternalAdapter singleton returned by getInstance(). On any other platform, such as the
 * editor or a desktop player, void methods do nothing and value-returning methods give a fixed
 * default: false, an empty string or 0. The class holds no state of its own, so any instance
 * behaves the same as any other.
 */
using UnityEngine;

namespace cross_platform_api_ext
{
	public class InternalSDKManagerScript
	{
		/// <summary>
		/// There are no fields to initialise, so creating an instance does no setup.
		/// </summary>
		public InternalSDKManagerScript ()
		{
		
		}

		/// <summary>
		/// Off-device the name is dropped and the adapter is never told about it.
		/// </summary>
		public void setGameObjectNameForInternal (string gameObjectName)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().setGameObjName (gameObjectName);
			}
		}

		public void popAlertDialog (string message)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().popAlertDialog (message);
			}
      
		}

		/// <summary>
		/// Off-device this returns false, so editor runs report no network even when one exists.
		/// </summary>
		public bool checkNetworkAvailable ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				return SSCInternalAdapter.getInstance ().checkNetworkAvailable ();
			}
			return false;
		}

		/// <summary>
		/// Off-device this returns false, so desktop and editor runs are treated as non-tablet.
		/// </summary>
		public bool isTablet ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				return SSCInternalAdapter.getInstance ().isTablet ();
			}
			return false;
		}

		public void showMoreGames ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().showMoreGames ();
			}
		}

		public void doNewsBlast ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance().doNewsBlast();
			}
		}

		public void refreshDCIM (string sFileDir)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().refreshDCIM (sFileDir);
			}
		}

		/// <summary>
		/// Off-device the result is an empty string, not null, so a null check alone will not catch
		/// a missing path.
		/// </summary>
		public string getSDCardPath ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				return SSCInternalAdapter.getInstance ().getSdcardPath ();
			}
			return string.Empty;
		}

		public void makeToast (string message)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().makeToast (message);
			}
		}

		/// <summary>
		/// Off-device this returns 0, the same value an empty folder could produce.
		/// </summary>
		public int listAssetFiles (string path)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				return SSCInternalAdapter.getInstance ().listAssetFiles (path);
			}
			return 0;
		}

		/// <summary>
		/// The adapter takes the directory first, so dir and imageBytes are passed in the reverse
		/// of this method's parameter order.
		/// </summary>
		public void saveToAlbum (byte[] imageBytes, int dataLength, string dir)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
              SSCInternalAdapter.getInstance ().saveImageToAlbum (dir, imageBytes);
			}
		}

		/// <summary>
		/// Off-device the default is 0, so any size multiplied by it collapses: 100 * 0 gives 0.
		/// </summary>
		public float densityScale ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				return SSCInternalAdapter.getInstance ().densityScale ();
			}
			return 0;
		}

		public void rateUs ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().rateUs ();
			}
		}

		public void sendEmail (string subject, string body)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().sendEmail (subject, body);
			}
		}
		
		public void sendEmailAndFilePic (string subject, string message, string fileName)
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer 
				|| Application.platform == RuntimePlatform.Android) {
				SSCInternalAdapter.getInstance ().sendEmailAndFilePic (subject, message, fileName);
			}
		}

		/// <summary>
		/// As with the other calls, the adapter is only reached on iOS or Android.
		/// </summary>
		public void endSession ()
		{
			if (Application.platform == RuntimePlatform.IPhonePlayer
				|| Application.platform == RuntimePlatform.Android) {
          		SSCInternalAdapter.getInstance ().endSession ();
			}
		}
	}
}
