/*
 * Turns presses and drags on a UI rect into a horizontal fraction of its width for dragClickEvent
 * subscribers, such as the timeline seek handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIRectDragClick : MonoBehaviour, IPointerDownHandler, IDragHandler
{
    public RectTransform rectTransform;

    Vector2 lastDragClickPosition;

    public delegate void WidthPercentage(float x);
    public WidthPercentage dragClickEvent;
    

    public void OnPointerDown(PointerEventData eventData)
    {
        if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position,eventData.pressEventCamera, out lastDragClickPosition))
        {
            return;
        }

        // Local x is measured from the pivot, so with a centred pivot x = -width/2 gives 0 and x =
        // width/2 gives 1. Example: width 200 and local x 50 give 0.75.
        dragClickEvent(((lastDragClickPosition.x + (rectTransform.rect.width / 2)) / rectTransform.rect.width));
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out lastDragClickPosition))
        {
            return;
        }
        
        // Drags are clamped to the rect's horizontal extent, so the fraction stays in 0..1 when
        // the pointer leaves it sideways.
        lastDragClickPosition.x = Mathf.Clamp(lastDragClickPosition.x, -rectTransform.rect.width / 2, rectTransform.rect.width / 2);

        dragClickEvent(((lastDragClickPosition.x + (rectTransform.rect.width / 2)) / rectTransform.rect.width));
    }
}
