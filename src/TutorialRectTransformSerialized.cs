/*
 * Anchors and pivot of a RectTransform, as saved inside a tutorial element state.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialRectTransformSerialized
{
    public Vector2 anchorMin;
    public Vector2 anchorMax;
    public Vector2 pivot;
}
