using UnityEngine;
using UnityEngine.Events;

public class CenterView : MonoBehaviour, IPage
{
    public UnityEvent onPageChange = new UnityEvent();
    public int currentPage;

    public void GotoPage(int page, bool animated) { }
    public void ShowPage(int page) { }
}
