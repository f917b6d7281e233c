/// <summary>
/// Reports the screen (module) the player enters to analytics.
/// </summary>
public class ModuleManager
{
    private static ModuleManager _instance;

    public static ModuleManager Instance
    {
        get
        {
            if (_instance == null)
                _instance = new ModuleManager();
            return _instance;
        }
    }

    /// <summary>
    /// Sets the "module" user property to the screen's name, and "module_type" to core or noncore:
    /// the camera ("selfie1.0_core_photo") is core; Home and the surprise gallery pass false.
    /// </summary>
    public void EnterModule(string name, bool isCore = true)
    {
        PluginManager.Instance.analyticsPlugin.SetUserProperty("module", name);
        PluginManager.Instance.analyticsPlugin.SetUserProperty("module_type", isCore ? "core" : "noncore");
    }
}
