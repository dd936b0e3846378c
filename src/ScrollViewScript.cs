/*
 * Controls the level map's ScrollRect in two ways. It can freeze vertical scrolling for a time. It
 * can also jump the content so an item's center meets the center of _MaskTransform. Centering
 * works in the scroll rect's local space and clamps the vertical result to the content's
 * scrollable range.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrollViewScript : SingletonBehaviour<ScrollViewScript>
{
    [SerializeField]
    ScrollRect scrollRect;

    public RectTransform _MaskTransform;

    public float AnimTime = 0.15f;

    // If you want to log something
    public bool Log = true;

    //Stop scrolling while the avatar is moving when the user complate the new level
    public void StopScrollRect(float stopTime)
    {
        StartCoroutine(_Stop(stopTime));
    }

    IEnumerator _Stop(float stopTime)
    {
        // Momentum is stopped first so the content does not keep gliding while vertical dragging
        // is off.
        scrollRect.StopMovement();
        scrollRect.vertical = false;

        yield return new WaitForSeconds(stopTime);

        scrollRect.vertical = true;
    }

    public void CenterOnItem(RectTransform target)
    {
        RectTransform scrollTransform = scrollRect.GetComponent<RectTransform>();

        // Item is here
        var itemCenterPositionInScroll = scrollTransform.InverseTransformPoint(GetWidgetWorldPoint(target));
        // But must be here
        var targetPositionInScroll = scrollTransform.InverseTransformPoint(GetWidgetWorldPoint(_MaskTransform));

        // So it has to move this distance
        var difference = (Vector2)(targetPositionInScroll - itemCenterPositionInScroll);
        difference.x = scrollRect.horizontal ? difference.x : 0;
        difference.y = scrollRect.vertical ? difference.y : 0;

        var newAnchoredPosition = scrollRect.content.anchoredPosition + difference;
        // Clamps y to [viewport height - content height, 0]. For example, a 1000 viewport and 3000
        // content allow -2000 to 0, so -2300 becomes -2000. x is not clamped.
        if (newAnchoredPosition.y > 0)
        {
            scrollRect.content.anchoredPosition = new Vector2(newAnchoredPosition.x, 0);
        }
        else if (newAnchoredPosition.y < scrollRect.viewport.rect.height - scrollRect.content.rect.height)
        {
            scrollRect.content.anchoredPosition = new Vector2(newAnchoredPosition.x, scrollRect.viewport.rect.height - scrollRect.content.rect.height);
        }
        else
        {
            scrollRect.content.anchoredPosition = newAnchoredPosition;
        }
    }

    Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        //pivot position + item size has to be included
        var pivotOffset = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0f);
        var localPosition = target.localPosition + pivotOffset;
        return target.parent.TransformPoint(localPosition);
    }
}
