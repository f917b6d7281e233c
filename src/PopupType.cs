/// <summary>
/// Which pop-up TakePhotoPopUp shows: the one leading to DIY decoration or the one leading to the
/// built-in photo capture.
/// </summary>
public enum PopupType
{
    eDIY,
    eBuildIn
}
