using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// The paged view of the large cards: Container/Grid holds one page per child (Item0, Item1, ...),
/// each the Container's width apart. A drag moves the grid with the pointer; on release it settles
/// on the nearest page. A new current page is reported through onPageChange. It pages for the
/// thumbnails' PageIndicator, which it gives itself as iPage.
/// </summary>
public class CenterView : MonoBehaviour, IPage, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UnityEvent onPageChange = new UnityEvent();
    public int currentPage;
    public PageIndicator pageIndicator;
    // How fast an animated move closes on its page: the share of the way covered per second.
    public float speed = 10;

    private RectTransform container;
    private RectTransform grid;
    private bool moving;

    void Start() {
        container = transform.Find("Container").GetComponent<RectTransform>();
        grid = transform.Find("Container/Grid").GetComponent<RectTransform>();
        pageIndicator.iPage = this;
    }

    Vector2 PagePosition(int page) {
        return new Vector2(-page * container.rect.width, grid.anchoredPosition.y);
    }

    public void GotoPage(int page, bool animated) {
        page = Mathf.Clamp(page, 0, grid.childCount - 1);
        moving = animated;
        if (!animated) {
            grid.anchoredPosition = PagePosition(page);
        }
        if (page != currentPage) {
            currentPage = page;
            onPageChange.Invoke();
        }
    }

    public void ShowPage(int page) {
        GotoPage(page, true);
    }

    public void OnBeginDrag(PointerEventData eventData) {
        moving = false;
    }

    public void OnDrag(PointerEventData eventData) {
        grid.anchoredPosition += new Vector2(eventData.delta.x, 0);
    }

    public void OnEndDrag(PointerEventData eventData) {
        GotoPage(Mathf.RoundToInt(-grid.anchoredPosition.x / container.rect.width), true);
    }

    void Update() {
        if (moving) {
            Vector2 target = PagePosition(currentPage);
            grid.anchoredPosition = Vector2.Lerp(grid.anchoredPosition, target, speed * Time.deltaTime);
            if (Vector2.Distance(grid.anchoredPosition, target) < 1) {
                grid.anchoredPosition = target;
                moving = false;
            }
        }
    }
}
