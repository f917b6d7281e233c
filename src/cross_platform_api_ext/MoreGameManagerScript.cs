/// <summary>
/// Wrapper over the phone's more-games page. The game opens that page through
/// InternalSDKManagerScript.showMoreGames, so nothing is called on this one.
/// </summary>
public class MoreGameManagerScript
{
}
