/*
 * Shows a loading screen that loads the scene named in the static nextScene on top of itself and
 * keeps it inactive for at least loadingTime seconds. Awake starts background music and keeps the
 * tip text as a format template, which Update refills each frame. After activation the coroutine
 * records the level, unloads the "Loading" scene, clears nextScene and unlocks the screen.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
    public static System.Action loadingCallback;

    /// <summary>
    /// loading完之后加载的场景
    /// 如果nextScene不等于空字符串，说明想要加载场景。
    /// </summary>
    public static string nextScene = string.Empty;

    /// <summary>
    /// loading 最少展示的时间
    /// </summary>
    public static float loadingTime = ConstDefine.LOADING_TIME;

    AsyncOperation loadSceneOp = null;


    float elapsedTime = 0;
    public Text loadingTips;
    string originText = string.Empty;

    void Awake() {
        AudioManager.Instance.PlayBgMusic(Resources.Load<AudioClip>("Sounds/SoundEffects/day in the forest"), true);
        originText = loadingTips.text;
    }
    void Start() {
        // With nextScene empty nothing is loaded and this screen stays until something else
        // changes the scene.
        if (!string.IsNullOrEmpty(nextScene)) {
            StartCoroutine(LoadingEnd());
        }
    }

    /// <summary>
    /// 加载loading中的游戏场景，并在loading时间达到给的时间之后，再设置allowSceneActivation
    /// 这样会使loading至少持续LoadingTime,使用户有更好的用户体验。
    /// 另外，使用场景叠加模式LoadSceneMode.Additive,那加载结束之后自己要卸载掉自己，不然场景无法切换
    /// </summary>
    IEnumerator LoadingEnd() {
        loadSceneOp = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Additive);

        // 在场景准备完之前就组织他激活
        loadSceneOp.allowSceneActivation = false;

        yield return new WaitForSeconds(loadingTime);

        loadSceneOp.allowSceneActivation = true;

        if (!string.IsNullOrEmpty(nextScene)) {
            PluginManager.Instance.analyticsPlugin.SetUserProperty("level", nextScene.ToLower());
        }

        yield return 0;
        // loading完，需要卸载自身
        SceneManager.UnloadScene("Loading");
        
        // Cleared so that a later entry into the Loading scene without a new target loads nothing.
        nextScene = string.Empty;

        UIManager.instance.UnlockScreen();
    }

    void Update() {
        // Seconds since updates began; a {0} placeholder in the original tip text receives this
        // value, such as 2.5 after two and a half seconds.
        elapsedTime += Time.deltaTime;

        //改变loading界面的文字
        loadingTips.text = string.Format(originText, elapsedTime);
    }
}
