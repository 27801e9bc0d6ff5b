/*
 * While enabled, this gives the sibling Image an alpha hit-test threshold of m_minAlphaHitTest, so
 * clicks on more transparent pixels are ignored; disabling resets the threshold to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageHelper : MonoBehaviour
{
    [SerializeField]
    protected float m_minAlphaHitTest;

    void OnEnable()
    {
        Image image = GetComponent<Image>();
        if (image)
        {
            image.alphaHitTestMinimumThreshold = m_minAlphaHitTest;
        }
    }

    void OnDisable ()
    {
        Image image = GetComponent<Image>();
        if(image)
        {
            image.alphaHitTestMinimumThreshold = 0;
        }
    }
}
