/*
 * Keeps a UI image on the mouse pointer. Start reads the object's own RectTransform and Image, and
 * finds the canvas and camera through the "MainCanvas" and "UICamera" tags; both tagged objects
 * must exist when Start runs. Each Update maps the mouse position into the canvas's local space
 * and places the rect there with z set to 0. SetSprite changes the image's sprite.
 */
using UnityEngine;
using UnityEngine.UI;


namespace PainterPlugin.Scripts
{
    public class CursorControll : MonoBehaviour
    {
        public RectTransform cursorRect;
        public Image image;
        public Canvas mainCanvas;
        public Camera UICamera;

        private void Start() 
        {
            cursorRect = gameObject.GetComponent<RectTransform>();
            image = gameObject.GetComponent<Image>();
            mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<Canvas>();
            UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        }

        private void Update() 
        {
            // Until Start has filled cursorRect, Update does nothing.
            if(cursorRect)
            {
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvas.GetComponent<RectTransform>(),Input.mousePosition,UICamera,out localPoint);
                cursorRect.localPosition = new Vector3(localPoint.x,localPoint.y,0f);
            }
        }

        public void SetSprite(Sprite sprite)
        {
            if(image)
            {
                image.sprite = sprite;
            }
        }
    }
}
