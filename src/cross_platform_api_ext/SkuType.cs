/// <summary>
/// The kind of store product bought: the game's packages are managed (bought once, restorable).
/// </summary>
public enum SkuType
{
	Managed,
}
