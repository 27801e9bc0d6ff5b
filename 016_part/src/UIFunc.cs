/*
 * Converts between a RectTransform's anchored position, which refers to its own pivot, and the
 * position that a different pivot point of the same rect would have, using the rect size scaled by
 * localScale. SetRectTransformPos and GetRectTransformPos apply opposite offsets, so one undoes
 * the other. ChangePivot moves the pivot and shifts anchoredPosition by the same scaled offset so
 * the rect stays in place.
 */
using UnityEngine;

public class UIFunc
{
    public static void SetRectTransformPos(RectTransform rectTransform, Vector2 customPivot, Vector2 anchoredPos)
    {
        Vector2 objPos = anchoredPos;

        Vector2 defaultPivot = rectTransform.pivot;
        Vector2 deltaPivot = customPivot- defaultPivot;

        // Example: width 100, scale 1, pivot 0.5, customPivot 0. deltaPivot.x is -0.5, so x rises
        // by 50, which puts the left edge at anchoredPos.x and the centre pivot 50 to its right.
        objPos.x -= deltaPivot.x * rectTransform.rect.width * rectTransform.localScale.x;
        objPos.y -= deltaPivot.y * rectTransform.rect.height * rectTransform.localScale.y;

        rectTransform.anchoredPosition = objPos;
    }

    public static Vector2 GetRectTransformPos(RectTransform rectTransform, Vector2 customPivot)
    {
        Vector2 anchoredPos = rectTransform.anchoredPosition;

        Vector2 defaultPivot = rectTransform.pivot;
        Vector2 deltaPivot = customPivot - defaultPivot;

        // This reverses the example above: a centre pivot at x 50 with customPivot 0 returns 0,
        // the left edge.
        anchoredPos.x += deltaPivot.x * rectTransform.rect.width * rectTransform.localScale.x;
        anchoredPos.y += deltaPivot.y * rectTransform.rect.height * rectTransform.localScale.y;

        return anchoredPos;
    }

    // 更改pivot保持物体位置不变
    public static void ChangePivot(RectTransform rectTransform, Vector2 newPivot)
    {
        Vector2 oldPivot = rectTransform.pivot;

        Vector2 pos = rectTransform.anchoredPosition;

        Vector2 deltaPivot = newPivot - oldPivot;
        // Scaled size is used here, like the other two methods, so a scaled rect stays
        // in place when the pivot changes.
        Vector2 deltaPosition = new Vector2(rectTransform.rect.width * rectTransform.localScale.x * deltaPivot.x, 
                                            rectTransform.rect.height * rectTransform.localScale.y * deltaPivot.y);

        //set and save
        rectTransform.pivot = newPivot;
        // For example, moving pivot x from 0.5 to 1 with width 100 and scale 2 adds 100 to x,
        // matching how far the pivot point moved across the scaled rect.
        Vector2 newPos = pos + deltaPosition;
        rectTransform.anchoredPosition = newPos;
    }
}
