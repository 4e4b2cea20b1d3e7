/*
 * Context-menu action prefixing each child of go with its index, zero-padded to the digit count of
 * the highest index.
 */
using UnityEngine;

public class name : MonoBehaviour
{
    public GameObject go;

    [ContextMenu("Change")]
    public void Change()
    {
        int numLength = 0;
        int num = go.transform.childCount - 1;

        // Example: 12 children give highest index 11, two digits, so child 3 gains the prefix
        // (03).
        while (num != 0)
        {
            num = num / 10;
            numLength++;
        }

        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform child = go.transform.GetChild(i);
            child.name = string.Format("({0}){1}", i.ToString("D" + numLength), child.name);
        }
    }
}
