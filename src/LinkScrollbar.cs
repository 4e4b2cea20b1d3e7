/*
 * Keeps two scrollbars in step: moving either one copies its value to the other. The link exists
 * only once Start has registered both listeners.
 */
using UnityEngine;
using UnityEngine.UI;
public class LinkScrollbar : MonoBehaviour
{

    public Scrollbar scrollbar1;
    public Scrollbar scrollbar2;
    // Use this for initialization
    void Start()
    {
        scrollbar1.onValueChanged.AddListener(changeValue2);
        scrollbar2.onValueChanged.AddListener(changeValue1);
    }

    void changeValue2(float newValue)
    {
        scrollbar2.value = newValue;
    }

    void changeValue1(float newValue)
    {
        scrollbar1.value = newValue;
    }
}
