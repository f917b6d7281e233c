// Stand-in for the Unity player: the settings a host (the example Player or a test) gives the
// engine stand-in, the frame loop it drives, and the reset that puts the stand-in back to new.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Application.persistentDataPath; PlayerPrefs are kept in a file under it.</summary>
        public static string DataFolder;
        /// <summary>The Assets folder: Resources and StreamingAssets are read from below it.</summary>
        public static string AssetsFolder;
        public static RuntimePlatform Platform;
        public static int ScreenWidth;
        public static int ScreenHeight;
        public static NetworkReachability Reachability;
        /// <summary>The folder that stands in for the file server behind http:// URLs; null: no network.</summary>
        public static string WebFolder;
        /// <summary>The image file the device camera serves as its frames.</summary>
        public static string CameraImage;
        /// <summary>The photo the phone's photo picker picks; null: the pick fails.</summary>
        public static string PickedPhoto;
        /// <summary>Every line Debug.Log and print wrote.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Prefabs are engine assets: the host hands them in by Resources path.</summary>
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        /// <summary>Other stand-ins clear their static state on this.</summary>
        public static event Action Resetting;
        /// <summary>The scenes in build order: a scene's buildIndex is its place here.</summary>
        public static readonly List<string> BuildOrder = new List<string>();
        /// <summary>Every clip an AudioSource played, by name.</summary>
        public static readonly List<string> Played = new List<string>();
        /// <summary>Whether EventSystem.IsPointerOverGameObject answers true.</summary>
        public static bool PointerOverUI;
        /// <summary>Bytes a second the file server behind http:// URLs serves.</summary>
        public static float WebBytesPerSecond;
        /// <summary>Debug.Log lines also go to standard output when this is set.</summary>
        public static bool Echo;
    }
}
