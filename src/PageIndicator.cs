using UnityEngine;

public interface IPage
{
    void ShowPage(int page);
}

public class PageIndicator : MonoBehaviour
{
    public IPage iPage;
}
