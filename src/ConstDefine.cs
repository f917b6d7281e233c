/*
 * Gathers compile-time constants that the rest of the program reads directly: scene names,
 * resource paths for voice-over clips, sound effects and a particle, timing values, and in-app
 * purchase product identifiers. Because each field is const, its value is copied into every place
 * that reads it, so changing one means recompiling those callers. Nothing here holds state or
 * needs any order of calls.
 */
using UnityEngine;
public class ConstDefine
{
	public const float LOADING_TIME = 5f;

	/// <summary>
	/// Scene names are plain strings, so the compiler cannot check them against real scenes, and a
	/// mismatch shows up only when a name is looked up at runtime.
	/// </summary>
	public const string SCENE_HOME = "Home";
	public const string SCENE_LOADING = "Loading";
	public const string SCENE_TAKING_PHOTO_OF_BUILDIN_EFFECTS = "BuildInEffectScene";
	public const string SCENE_TAKING_PHOTO_OF_DIY = "DIYEffectScene";
	public const string SCENE_PHOTO_DECORATION = "PhotoDecoration";
	public const string SCENE_NEW_FACE_FILTER = "NewFaceFilterScene";
	public const string SCENE_FACE_SELECT = "FaceSelectScene";
	public const string SCENE_SUPRISE_NOTICE = "SupriseNoticeScene";
	public const string SCENE_SUPRISE = "SupriseScene";
	public const string SCENE_SUPRISE_PREVIEW = "SuprisePreviewScene";
	public const string SCENE_SUPRISE_EDIT = "SupriseEditScene";

	/// <summary>
	/// Resource paths carry no file extension. VOICE_OVER_PATH is the folder prefix that every
	/// voice-over entry below repeats literally.
	/// </summary>
	public const string VOICE_OVER_PATH = "Sounds/VoiceOver/";
	public const string VOICE_OVER_HOME_LOGO = "Sounds/VoiceOver/1";
	public const string VOICE_OVER_HOME_FILTER_BTN = "Sounds/VoiceOver/VO_Home_1";
	public const string VOICE_OVER_HOME_PHOTO_DECORATION = "Sounds/VoiceOver/VO_Home_2";
	/// <summary>
	/// This value and the next end in an underscore, so they are name prefixes that need a suffix
	/// appended, not complete clip paths.
	/// </summary>
	public const string VOICE_OVER_BUILD_IN = "Sounds/VoiceOver/Bt_1_";
	public const string VOICE_OVER_BUILD_IN_ITEM_CLICK = "Sounds/VoiceOver/Bt_";
	public const string VOICE_OVER_DIY = "Sounds/VoiceOver/2";
	/// <summary>
	/// Equal to VOICE_OVER_PATH, as is VOICE_OVER_PHOTO_DECORATION_ITEM_CLICK, so both are bare
	/// folder prefixes that need a clip name appended before use.
	/// </summary>
	public const string VOICE_OVER_DIY_FUNC_CLICK = "Sounds/VoiceOver/";
	public const string VOICE_OVER_PHOTO_DECORATION = "Sounds/VoiceOver/19";
	public const string VOICE_OVER_PHOTO_DECORATION_ITEM_CLICK = "Sounds/VoiceOver/";
	public const string VOICE_OVER_NEW_FACE = "Sounds/VoiceOver/11";
    
    /// <summary>
    /// The sound-effect entries repeat this folder prefix literally rather than building on this
    /// constant, so moving the folder means editing every full path too.
    /// </summary>
    public const string SOUND_EFFECTS_PATH = "Sounds/SoundEffects/";
	public const string SOUND_EFFECT_BUTTON_CLICK_2 = "Sounds/SoundEffects/Button Click 2";
	public const string SOUND_EFFECT_BUILD_IN_BG = "Sounds/SoundEffects/funny-loop";
	public const string SOUND_EFFECT_BTN_CLICK = "Sounds/SoundEffects/Button24";
	public const string SOUND_EFFECT_SHOW = "Sounds/SoundEffects/pop_up_open";
	public const string SOUND_EFFECT_HIDE = "Sounds/SoundEffects/pop_up_close";
	public const string SOUND_TAKE_PHOTO_BTN = "Sounds/SoundEffects/camera_shutter";
	public const string SOUND_SCROLL_RECT = "Sounds/SoundEffects/Scroll 02";
	public const string SOUND_DU_DU_DU = "Sounds/SoundEffects/electronic-warning-signal-with-pulsing-low-beep";
	public const string SOUND_RECOGNITION = "Sounds/SoundEffects/Magic Wand_mp3";
	/// <summary>
	/// Some file names contain non-ASCII characters and a plus sign, and the strings must match
	/// those names character for character.
	/// </summary>
	public const string SOUND_ITEM_CLICK = "Sounds/SoundEffects/Bt_Click+粒子音效";
	public const string SOUND_DIY_BG = "Sounds/SoundEffects/day in the forest";
	public const string SOUND_EFFECT_DIY_FIRST_MENU = "Sounds/SoundEffects/tools_stamp_draw_3";
	public const string SOUND_EFFECT_DIY_SECOND_MENU = "Sounds/SoundEffects/dong_2";
	
	/// <summary>
	/// This points at the same clip as SOUND_EFFECT_DIY_BTN. Other pairs also share a file, such as
	/// SOUND_DIY_BG with SOUND_NEWFACE_BG and SOUND_EFFECT_HOME with
	/// SOUND_EFFECT_SURPRISE_OPEN_BOX, so replacing one asset changes every constant that names it.
	/// </summary>
	public const string SOUND_EFFECT_DIY_SECOND_MENU_NEW_FACE = "Sounds/SoundEffects/Click";
	
	public const string SOUND_EFFECT_PHOTO_DECOTATION_SECOND_MENU = "Sounds/SoundEffects/PE_select";
	public const string SOUND_EFFECT_DIY_VIDEO_RECORD = "Sounds/SoundEffects/video recording blip";
	public const string SOUND_EFFECT_DIY_BTN = "Sounds/SoundEffects/Click";
	public const string SOUND_EFFECT_PHOTO_DECOTATION_SECOND_MENU_FILTER ="Sounds/SoundEffects/DIY_Click+粒子音效";
	public const string SOUND_EFFECT_PHOTO_DECOTATION_SECOND_MENU_STICKER = "Sounds/SoundEffects/tools_sticker_choose";
	public const string SOUND_EFFECT_PHOTO_DECOTATION_SECOND_MENU_PIN_TEXT = "Sounds/SoundEffects/tools_finger_choose";
	public const string SOUND_EFFECT_PHOTO_DECOTATION_SECOND_MENU_DOODLE = "Sounds/SoundEffects/tools_brush_choose";
	
	public const string SOUND_EFFECT_PAO_PAO = "Sounds/SoundEffects/Click+泡泡音效";
	
	public const string SOUND_EFFECT_HOME = "Sounds/SoundEffects/Magic Spell";
	public const string SOUND_EFFECT_SHOPPING_OPEN = "Sounds/SoundEffects/shop_menu_open";
	public const string SOUND_EFFECT_SHOPPING_CLOSE = "Sounds/SoundEffects/shop_menu_close";
	public const string SOUND_EFFECT_HOME_PLAY_SHOW = "Sounds/SoundEffects/HomeShowPlayButton";

	public const string SOUND_EFFECT_COUNT_DOWN = "Sounds/SoundEffects/Countdown_ok";

	public const string SOUND_NEWFACE_BG = "Sounds/SoundEffects/day in the forest";
	public const string SOUND_EFFECT_SELECT_FACE = "Sounds/SoundEffects/mask_choose";
	public const string SOUND_EFFECT_NEWFACE_COLOR = "Sounds/SoundEffects/tools_color_choose";
	public const string SOUND_EFFECT_NEWFACE_PATTERN= "Sounds/SoundEffects/tools_glimmer_draw";
	public const string SOUND_EFFECT_NEWFACE_NOSE = "Sounds/SoundEffects/tools_marker_choose";
	public const string SOUND_EFFECT_NEWFACE_STICKER = "Sounds/SoundEffects/tools_sticker_choose";
	public const string SOUND_EFFECT_NEWFACE_SAVE = "Sounds/SoundEffects/camera_picturetaken";
	public const string SOUND_EFFECT_NEWFACE_BACK = "Sounds/SoundEffects/button_back";
	public const string SOUND_EFFECT_NEWFACE_COLORING = "Sounds/SoundEffects/tools_brush_draw";
	public const string SOUND_EFFECT_NEWFACE_PATTERNING = "Sounds/SoundEffects/tools_glimmer_choose";
	public const string SOUND_EFFECT_NEWFACE_REFRESH = "Sounds/SoundEffects/tools_stamp_draw_1";

	public const string SOUND_SURPRISE_BG = "Sounds/SoundEffects/The Jungle";
	public const string SOUND_EFFECT_SURPRISE_POPUP_BOX = "Sounds/SoundEffects/pop_up_open";
	public const string SOUND_EFFECT_SURPRISE_SHAKE_DEVICE = "Sounds/SoundEffects/tools_sticker_draw";
	public const string SOUND_EFFECT_SURPRISE_OPEN_BOX = "Sounds/SoundEffects/Magic Spell";
	public const string SOUND_EFFECT_SURPRISE_CLOSE = "Sounds/SoundEffects/tools_finger_choose";

	/// <summary>
	/// SCROLL_DELAY_TIME_IN_PLAY_SCENE is 0 where SCROLL_DELAY_TIME is 1, so choosing the
	/// play-scene variant applies no delay at all.
	/// </summary>
	public const float LOCK_SCREEN_TIME_SHOW_HIDE = 0.3f;
	public const float LOCK_SCREEN_TIME_TAKE_PHOTO = 6f;
	public const float SCROLL_DELAY_TIME = 1f; 
	public const float SCROLL_DELAY_TIME_IN_PLAY_SCENE = 0f; 

	public const string PARTICLE_ITEM_CLICK = "Particles/ItemClickedParticle";
    public const string SOUND_EFFECT_UI_BACK = "Sounds/SoundEffects/button_back";


	/// <summary>
	/// The identifiers come in two sets of three, told apart by the AM and GP suffixes, and the
	/// sets differ in the middle segment of each id. Code must use the set that matches its suffix,
	/// since an id from the other set will not match.
	/// </summary>
	public const string IAPID_NO_ADS_AM = "com.pelmeren.animalselfies.noads";
	public const string IAPID_ITEMS_AM = "com.pelmeren.animalselfies.decorations";
	public const string IAPID_ALL_AM = "com.pelmeren.animalselfies.unlockall";
	
	public const string IAPID_NO_ADS_GP = "com.pelmeren.animalsselfie.noads";
	public const string IAPID_ITEMS_GP = "com.pelmeren.animalsselfie.decorations";
	public const string IAPID_ALL_GP = "com.pelmeren.animalsselfie.unlockall";
}
