using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using OpenCVForUnity;

/// <summary>
/// State the screens share. What a later run needs is kept under persistentDataPath: the flash
/// mode, the surprise cards (PlayerPrefs), the photos, the clip's frames, the cards' pictures and
/// the player's new faces (files), so a new GameData reads it back.
/// </summary>
public class GameData
{
    public enum FlashlightState
    {
        eOff,
        eOn,
        eAuto
    }

    public static GameData instance = new GameData();
    public static int supriseEditIndex = 0;
    public static byte[] shareImgBytes;

    public ItemType itemType;
    // The mask chosen in FaceSelectScene, 1 to 5.
    public int currentNewFaceFilterIndex = 1;
    public int currentSurpriseFaceIndex = 0;
    public Texture2D capturedTexture;
    public bool isCapturedVideo = false;
    public bool recording = false;
    public bool showingVideoAds = false;
    public string selectedCustomHeadPath;
    // Decoration plays the clip's frames back over five seconds.
    public float videoSeconds = 5;
    public Size frameSize;
    public Size videoFrameSize = new Size(480, 640);

    public FlashlightState getFlashLightState()
    {
        return (FlashlightState)PlayerPrefs.GetInt("FlashLightState", (int)FlashlightState.eOff);
    }

    public void setFlashLightState(FlashlightState state)
    {
        PlayerPrefs.SetInt("FlashLightState", (int)state);
        PlayerPrefs.Save();
    }

    public void setFlashLightOpened(bool opened)
    {
        setFlashLightState(opened ? FlashlightState.eOn : FlashlightState.eOff);
    }

    public bool isSupriseUnlocked(int index)
    {
        return PlayerPrefs.GetInt("SupriseUnlocked_" + index, 0) == 1;
    }

    public void unlockSuprise(int index)
    {
        PlayerPrefs.SetInt("SupriseUnlocked_" + index, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The card the next surprise box unlocks.
    /// </summary>
    public int getSurpriseIndex()
    {
        return PlayerPrefs.GetInt("SurpriseIndex", 0);
    }

    public void setSurpriseIndex(int index)
    {
        PlayerPrefs.SetInt("SurpriseIndex", index);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The card's saved placement, or a blank one (no head, scale one) if it was never saved.
    /// </summary>
    public SupriseEffectInfo getSupriseEffectInfo(int index)
    {
        SupriseEffectInfo info = new SupriseEffectInfo();
        info.index = index;
        string saved = PlayerPrefs.GetString("SupriseEffectInfo_" + index, string.Empty);
        if (!string.IsNullOrEmpty(saved))
        {
            string[] v = saved.Split('\n');
            info.customHeadPath = v[0];
            info.effectPath = v[1];
            info.pos = toVector3(v[2]);
            info.scale = toVector3(v[3]);
            info.rotate = toVector3(v[4]);
        }
        return info;
    }

    public void setSupriseEffectInfo(SupriseEffectInfo info, int index)
    {
        PlayerPrefs.SetString("SupriseEffectInfo_" + index, string.Join("\n", info.customHeadPath, info.effectPath,
            toString(info.pos), toString(info.scale), toString(info.rotate)));
        PlayerPrefs.Save();
    }

    public string getSuprisePhotoSavePath(int index)
    {
        return getDir("Suprise") + "suprise_" + index + ".png";
    }

    public string getSupriseHeadSavePath(int index)
    {
        return getDir("Suprise") + "head_" + index + ".png";
    }

    /// <summary>
    /// The StreamingAssets folder as a URL for WWW.
    /// </summary>
    public string StreamingAssetsPath()
    {
        return "file://" + Application.streamingAssetsPath;
    }

    public string getPhotoSaveDir()
    {
        return getDir("Photos");
    }

    /// <summary>
    /// A new JPG path in the photo folder, named by the time taken, so names sort by age.
    /// </summary>
    public string getPhotoSavePath()
    {
        return getPhotoSaveDir() + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg";
    }

    /// <summary>
    /// The saved photos, newest first, as the album fills its slots.
    /// </summary>
    public List<string> listAllPhoto()
    {
        List<string> list = new List<string>(Directory.GetFiles(getPhotoSaveDir(), "*.jpg"));
        list.Sort((a, b) => string.CompareOrdinal(b, a));
        return list;
    }

    /// <summary>
    /// The folder of the clip's frames (0.jpg, 1.jpg, ...), ending with a separator.
    /// </summary>
    public string getVideoSaveDir()
    {
        return getDir("Video");
    }

    /// <summary>
    /// The player's new faces, newest first; each is a folder NewFace/time_typeIndex.
    /// </summary>
    public List<NewFacePath> listAllNewFace()
    {
        List<string> dirs = new List<string>(Directory.GetDirectories(getDir("NewFace")));
        dirs.Sort((a, b) => string.CompareOrdinal(b, a));
        return dirs.ConvertAll(toNewFacePath);
    }

    /// <summary>
    /// For the painter's save: makes a new face's folder for the mask typeIndex and returns the
    /// paths its PNGs are to be written to; listAllNewFace lists it from then on.
    /// </summary>
    public NewFacePath createNewFacePath(int typeIndex)
    {
        string dir = getDir("NewFace") + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + typeIndex;
        Directory.CreateDirectory(dir);
        return toNewFacePath(dir);
    }

    static NewFacePath toNewFacePath(string dir)
    {
        NewFacePath path = new NewFacePath();
        path.face = Path.Combine(dir, "face.png");
        path.ear = Path.Combine(dir, "ear.png");
        path.nose = Path.Combine(dir, "nose.png");
        path.eye = Path.Combine(dir, "eye.png");
        path.faceIcon = Path.Combine(dir, "icon.png");
        path.typeIndex = int.Parse(dir.Substring(dir.LastIndexOf('_') + 1));
        return path;
    }

    static string getDir(string name)
    {
        string dir = Path.Combine(Application.persistentDataPath, name) + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(dir);
        return dir;
    }

    static string toString(Vector3 v)
    {
        return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", v.x, v.y, v.z);
    }

    static Vector3 toVector3(string s)
    {
        string[] f = s.Split(' ');
        return new Vector3(float.Parse(f[0], CultureInfo.InvariantCulture), float.Parse(f[1], CultureInfo.InvariantCulture),
            float.Parse(f[2], CultureInfo.InvariantCulture));
    }
}
