using UnityEngine;

/// <summary>
/// A view that can turn to a page.
/// </summary>
public interface IPage
{
    void ShowPage(int page);
}

/// <summary>
/// Sits on the thumbnails' content; iPage is the paged view that the thumbnails turn. It is set by
/// that view (CenterView) when it starts, as an interface cannot be set in the scene.
/// </summary>
public class PageIndicator : MonoBehaviour
{
    public IPage iPage;
}
