/*
 * Abstract base: each subclass maps one normalized playback time onto its own visual.
 */
using UnityEngine;

public abstract class CustomAnimationPlayback : MonoBehaviour
{
    public abstract void SetAnimationPlayback(float normalizedTime);
}
