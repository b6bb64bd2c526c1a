/*
 * Copies local layout from one RectTransform to another; parent, children and name stay as they
 * are, so the target matches visually only under a comparable parent.
 */
using UnityEngine;

public static class UGuiHelper
{
    public static void CopyRectTransSettings(RectTransform source, RectTransform target)
    {
        target.anchorMin = source.anchorMin;
        target.anchorMax = source.anchorMax;
        target.pivot = source.pivot;
        target.anchoredPosition = source.anchoredPosition;
        target.sizeDelta = source.sizeDelta;
        target.localRotation = source.localRotation;
        target.localScale = source.localScale;
    }
}
