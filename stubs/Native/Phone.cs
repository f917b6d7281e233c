// Stand-in for the phone itself under the SDK's native modules: it delivers their answers to Unity
// objects by name, as UnitySendMessage does (after the call returns, on a later frame), and keeps
// the photo album.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Phone : MonoBehaviour
{
	class Message
	{
		public float due;
		public string target, method, text;
	}

	static Phone instance;
	static readonly List<Message> queue = new List<Message> ();

	static Phone ()
	{
		Host.Resetting += () => { instance = null; queue.Clear (); };
	}

	/// <summary>
	/// Sends text to method on the object named target, delay seconds from now (at the earliest on
	/// the next frame's update). No target name: nothing is sent, as on the phone.
	/// </summary>
	public static void Answer (string target, string method, string text, float delay = 0f)
	{
		if (target == null)
			return;
		if (instance == null) {
			GameObject obj = new GameObject ("[Phone]");
			DontDestroyOnLoad (obj);
			instance = obj.AddComponent<Phone> ();
		}
		queue.Add (new Message { due = Time.time + delay, target = target, method = method, text = text });
	}

	void Update ()
	{
		for (int i = 0; i < queue.Count; i++) {
			Message m = queue [i];
			if (m.due > Time.time)
				continue;
			queue.RemoveAt (i--);
			GameObject obj = GameObject.Find (m.target);
			if (obj != null)
				obj.SendMessage (m.method, m.text);
			else
				Debug.Log ("Phone: no object named " + m.target + " for " + m.method);
		}
	}

	/// <summary>
	/// Writes the image as the next photo of the album folder persistentDataPath/Album/album.
	/// </summary>
	public static string SaveToAlbum (string album, byte[] imageBytes, int length)
	{
		string folder = Path.Combine (Application.persistentDataPath, "Album", album);
		Directory.CreateDirectory (folder);
		string path = Path.Combine (folder, "IMG_" + (Directory.GetFiles (folder).Length + 1).ToString ("D4") + ".jpg");
		using (FileStream file = File.Create (path))
			file.Write (imageBytes, 0, length);
		Debug.Log ("Album: saved " + path);
		return path;
	}
}
