/*
 * Places a toast on screen: SetAlignment sets the pivot at the bottom, centre or top middle of the
 * toast, then re-applies the Toast's Offset as anchoredPosition, so the chosen point sits at that
 * offset. It relies on Awake having found a Toast on the same object.
 */
using UnityEngine;
using MeldeLor.UI;

namespace MeldeLor.UI.ToastInternal {
public class PositionAdaptor : MonoBehaviour {
    private Toast toast;
    private RectTransform toastTran;

    void Awake() {
        toast = gameObject.GetComponent<Toast>();
        toastTran = transform as RectTransform;
    }

    public void SetAlignment (Alignment align)
    {
        switch (align)
        {
            case Alignment.Bottom:
                // With the pivot at (0.5, 0), anchoredPosition locates the toast's bottom centre,
                // so its body grows upward from the offset. An alignment not listed here leaves
                // the pivot unchanged.
                toastTran.pivot = new Vector2(0.5f, 0);
                break;
            case Alignment.Mid:
                toastTran.pivot = new Vector2(0.5f, 0.5f);
                break;
            case Alignment.Top:
                toastTran.pivot = new Vector2(0.5f, 1.0f);
                break;
        }

        SetOffset(toast.Offset);
    }

    public void SetOffset (Vector2 offset)
    {
        toastTran.anchoredPosition = offset;
    }
}
}
