/// <summary>
/// The receiver of a runtime permission answer: the phone calls these by message, with the request
/// code, on the object named by RuntimePermissionScript.setGameObjectName.
/// </summary>
public interface IPermissionInterface
{
	void onPermissionGranted (string requestCode);

	void onPermissionDenied (string requestCode);
}
