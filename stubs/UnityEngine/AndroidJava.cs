// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): it reaches the Android
// host's stand-in (stubs/Native/AndroidHost), and off Android it fails as JNI does there.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;

		public AndroidJavaObject (string className, params object[] args)
		{
			if (Application.platform != RuntimePlatform.Android)
				throw new Exception ("JNI: Init'd AndroidJavaObject with null ptr! (" + className + ")");
			this.className = className;
		}

		public T GetStatic<T> (string fieldName)
		{
			return (T)AndroidHost.GetStatic (className, fieldName);
		}

		public void Call (string methodName, params object[] args)
		{
			AndroidHost.Call (className, methodName, args);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className)
		{
		}
	}
}
