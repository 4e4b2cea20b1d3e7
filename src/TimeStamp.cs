/*
 * Timeline label placed by Simulation4D: sets its anchored position and its text on request.
 */
using TMPro;
using UnityEngine;

public class TimeStamp : MonoBehaviour
{
    public RectTransform rectTransform;
    public TMP_Text TimeStampText;

    public void SetTimeStampPosition(Vector2 pos)
    {
        rectTransform.anchoredPosition = pos;

    }
    public void SetTimeStampText(string text)
    {
        TimeStampText.text = text;
    }

}
