/*
 * Every frame, in the editor too, copies Main's width to Follower while keeping Follower's own
 * height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LinkWidth : MonoBehaviour
{
    public RectTransform Main;
    public RectTransform Follower;
    private Vector2 LastRecordedsizeDelta;

    private void Update()
    {
        Follower.sizeDelta = new Vector2(Main.sizeDelta.x, Follower.sizeDelta.y);
    }
}
