// The example player: does the Unity player's part. It sets the engine stand-in's settings,
// puts the launch scene's one object (with LaunchScene) in place, gives every scene it loads
// an EventSystem as each scene of the game holds one, runs the frame loop for the simulated
// seconds it is given (default 12) and prints the log as it goes.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 12;
        string repo = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(repo, "Game.sln"))) repo = Path.GetDirectoryName(repo);

        Host.Reset();
        Host.Echo = true;
        Host.DataFolder = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
        Host.AssetsFolder = Path.Combine(repo, "Assets");
        Host.ScreenWidth = 1080;
        Host.ScreenHeight = 1920;
        Host.BuildOrder.AddRange(new[] { "LaunchScene", ConstDefine.SCENE_HOME, ConstDefine.SCENE_LOADING,
            ConstDefine.SCENE_TAKING_PHOTO_OF_DIY, ConstDefine.SCENE_PHOTO_DECORATION, ConstDefine.SCENE_FACE_SELECT,
            ConstDefine.SCENE_NEW_FACE_FILTER, ConstDefine.SCENE_SUPRISE, ConstDefine.SCENE_SUPRISE_PREVIEW,
            ConstDefine.SCENE_SUPRISE_EDIT, ConstDefine.SCENE_TAKING_PHOTO_OF_BUILDIN_EFFECTS });
        SceneManager.sceneLoaded += (scene, mode) => new GameObject("EventSystem", typeof(EventSystem));

        SceneManager.LoadScene("LaunchScene");
        new GameObject("LaunchScene", typeof(LaunchScene));
        Host.Frame();
        Console.WriteLine("PluginManager up: " + (GameObject.Find("[PluginManager]") != null));
        Host.Run(seconds);
        Console.WriteLine("Active scene after " + seconds + " s: " + SceneManager.GetActiveScene().name);
        return 0;
    }
}
