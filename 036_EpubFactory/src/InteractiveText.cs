/*
 * A UI Text that draws inline images and hyperlinks through two helpers built on the same
 * GameObject. Whenever vertices are dirtied it scans the text for "<quad" and "<material" markers,
 * sets the flags that gate the helpers, and lets them parse the text; when the mesh is rebuilt
 * they add to it after the base text. OnStart and OnStop switch image updates and image drawing on
 * and off.
 */
using EpubFactory.Scripts.Widget;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InteractiveText : Text
{
    private bool mIsStart = true;
    private bool mHasImage;
    private bool mHasHyperlink;

    private InteractiveImage mImage;
    private InteractiveHyperlink mHyperlink;

    private void Awake()
    {
        mImage = new InteractiveImage(gameObject);
        mHyperlink = new InteractiveHyperlink(gameObject);
    }

    public override void SetVerticesDirty()
    {
        base.SetVerticesDirty();

        // Empty text hides images and skips both helpers; the flags set earlier keep their values.
        if (string.IsNullOrEmpty(text))
        {
            if (mImage != null)
            {
                mImage.UnableImage();
            }
            return;
        }
        else
        {
            // The flags are only set here, never cleared, so once a marker has been seen the
            // helper keeps running for later text.
            if (text.Contains("<quad"))
            {
                mHasImage = true;
            }
            if (text.Contains("<material"))
            {
                mHasHyperlink = true;
            }
        }

        UpdateHyperlink();
        UpdateQuadImage();
    }

    protected void UpdateHyperlink()
    {
        if (!mHasHyperlink || mHyperlink == null)
        {
            return;
        }
        mHyperlink.UpdateHyperlink(text);
    }

    protected void UpdateQuadImage()
    {
        if (!mIsStart)
        {
            return;
        }
        if (mImage != null && mHasImage)
        {
            mImage.UpdateImage(text);
        }
    }
    public void OnStart()
    {
        mIsStart = true;
    }

    public void OnStop()
    {
        mIsStart = false;
    }

    protected override void OnPopulateMesh(VertexHelper v)
    {
        base.OnPopulateMesh(v);

        if (mHasHyperlink && mHyperlink != null)
        {
            mHyperlink.OnPopulateMesh(v);
        }
        if (mIsStart && mHasImage && mImage != null)
        {
            mImage.OnPopulateMesh(v);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (mHyperlink != null)
        {
            mHyperlink.OnPointerClick(eventData);
        }
    }

    /// <summary>
    /// Hyperlinks are tested before images and the first hit wins; both use the canvas's world
    /// camera to map the position.
    /// </summary>
    public bool OnPointerClick(Vector2 pos, out EpubFactory.SelectedRectInfo info)
    {
        bool ret = false;
        info = new EpubFactory.SelectedRectInfo();
        if (mHyperlink != null)
        {
            ret = mHyperlink.OnPointerClick(pos, canvas.worldCamera, out info);
            if (ret)
            {
                return true;
            }
        }

        if (mImage != null)
        {
            ret = mImage.OnPointerClick(pos, canvas.worldCamera, out info);
            if (ret)
            {
                return true;
            }
        }
        return ret;
    }
}
