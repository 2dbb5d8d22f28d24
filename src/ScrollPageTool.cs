/*
 * Positions content by page index with a DOTween tween. OnEndDrag picks the new index from the
 * drag distance and only then tells GarageMgr, while ChangePage moves without telling anyone.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The garage's page view: one page per item under content. A swipe turns one page and reports it
/// to GarageMgr; ChangePage shows the page that the item panel picked.
/// </summary>
public class ScrollPageTool : MonoBehaviour, IEndDragHandler
{
    [HideInInspector]
    public GarageMgr mGarageMgr;
    public RectTransform content;
    public float pageWidth = 1280;
    public float swipeThreshold = 50;
    public float pageMoveDura = 0.3f;

    private int curPageIndex;
    private Tweener pageTweener;

    public void ChangePage(int index, bool isAnimated)
    {
        curPageIndex = index;
        // E.g. index 2 with width 1280 gives x = -2560; y is kept and index is not clamped here.
        Vector2 tmpPos = new Vector2(-index * pageWidth, content.anchoredPosition.y);
        if (pageTweener != null)
        {
            // Killed first so two tweens never drive anchoredPosition at once.
            pageTweener.Kill();
        }
        if (isAnimated)
        {
            pageTweener = DOTween.To(() => content.anchoredPosition, x => content.anchoredPosition = x, tmpPos, pageMoveDura);
        }
        else
        {
            content.anchoredPosition = tmpPos;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float tmpDeltaX = eventData.position.x - eventData.pressPosition.x;
        int tmpOldIndex = curPageIndex;
        int tmpIndex = curPageIndex;
        // A drag of at most 50 either way, or one past the first or last page, keeps the index, so
        // ChangePage snaps back.
        if (tmpDeltaX < -swipeThreshold && curPageIndex < content.childCount - 1)
        {
            tmpIndex++;
        }
        else if (tmpDeltaX > swipeThreshold && curPageIndex > 0)
        {
            tmpIndex--;
        }
        ChangePage(tmpIndex, true);
        if (tmpIndex != tmpOldIndex)
        {
            mGarageMgr.onScrollViewSelectBikeAtIndex(tmpIndex);
        }
    }
}
