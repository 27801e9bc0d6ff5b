using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // The reader's hand for what the player's commands cannot do: a left-button drag over the open book.
    //   mono out/UnityPlayer.exe --load EBookPlugin --start Examples.Example031Read STROKE...
    // STROKE: x,y;x,y;... screen points. The click area Example031Read/Drag holds Mouse0 down along the next STROKE, one
    // point a frame, and releases it: over a page's text the reader's own handlers select it (031's ThirdPluginsMgr:
    // 049's drag and select events, 010's highlight and selection menu UIRoot/DlgSelectMenu, the magnifier).
    // Example031Read/Texts prints the shown texts of the book with their screen rects, to aim the strokes.
    public class Example031Read : MonoBehaviour
    {
        readonly List<Vector2[]> strokes = new List<Vector2[]>();
        int next;

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            for (int i = Array.IndexOf(args, GetType().FullName) + 1; i < args.Length; i++)
                strokes.Add(Example096.ParseStroke(args[i]));
            var panel = new GameObject("Example031Read", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            panel.GetComponent<Canvas>().sortingOrder = 100;
            // Tagged as the program's UI canvas is, so a click on the hand's areas is no tap on the page (016's MouseMsgDispatcher).
            panel.tag = "MainCanvas";
            // A plain click area, not a button: a selected button would make 049's UIParserEvent take the next press as a click.
            var go = new GameObject("Drag", typeof(RectTransform), typeof(Image), typeof(ClickArea));
            go.transform.SetParent(panel.transform, false);
            ((RectTransform)go.transform).anchoredPosition = new Vector2(-900, -520);
            ((RectTransform)go.transform).sizeDelta = new Vector2(80, 30);
            go.GetComponent<ClickArea>().Clicked = () => StartCoroutine(Drag());
            var texts = Instantiate(go, panel.transform);
            texts.name = "Texts";
            ((RectTransform)texts.transform).anchoredPosition = new Vector2(-800, -520);
            texts.GetComponent<ClickArea>().Clicked = PrintTexts;
        }

        static void PrintTexts()
        {
            var canvas = GameObject.FindGameObjectWithTag("BookCanvas");
            Camera camera = canvas.GetComponent<Canvas>().worldCamera;
            var corners = new Vector3[4];
            foreach (Text text in canvas.GetComponentsInChildren<Text>())
            {
                text.rectTransform.GetWorldCorners(corners);
                Vector2 min = RectTransformUtility.WorldToScreenPoint(camera, corners[0]);
                Vector2 max = RectTransformUtility.WorldToScreenPoint(camera, corners[2]);
                Debug.Log(string.Format("text ({0:0},{1:0})-({2:0},{3:0}) \"{4}\"", min.x, min.y, max.x, max.y, text.text));
            }
        }

        IEnumerator Drag()
        {
            if (next >= strokes.Count) { Debug.Log("no more strokes"); yield break; }
            yield return Example096.Press(strokes[next++]);
            Input.SimulateKey(KeyCode.Mouse0, false);
            yield return null;
        }

        class ClickArea : MonoBehaviour, IPointerClickHandler
        {
            public Action Clicked;

            public void OnPointerClick(PointerEventData eventData)
            {
                Clicked();
            }
        }
    }
}
