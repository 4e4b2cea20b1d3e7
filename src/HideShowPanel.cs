/*
 * Turns a target panel on or off and moves this object's RectTransform to the matching anchored
 * position: HidePos when hiding, ShowPos when showing.
 */
using UnityEngine;

public class HideShowPanel : MonoBehaviour
{

    public GameObject PanelToHide;
    public Vector2 HidePos;
    public Vector2 ShowPos;

    public void Hide()
    {
        PanelToHide.SetActive(false);
        GetComponent<RectTransform>().anchoredPosition = HidePos;
    }

    public void Show()
    {
        PanelToHide.SetActive(true);
        GetComponent<RectTransform>().anchoredPosition = ShowPos;
    }
}
