using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ViewComponent;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example051 ["HTML"]
    //   051's test scene: the ViewTester screen (Canvas/Source input, Canvas/Parse and Canvas/Clear buttons, the rich
    //   panel under Canvas/Rich, the parsed text and node tree in Canvas/Parsed and Canvas/Tree). `type Canvas/Source
    //   HTML`, then `click Canvas/Parse`: the HTML becomes views (141's layouts StreamingAssets/UIOutput/ViewItems/*.json
    //   over the "uiframeres" bundle) under Canvas/Rich/ScrollContainer/Viewport/Content/RichPanel. With HTML as an
    //   argument, its model tree from RichPanelUtil.ParseRichTextToModels is printed first.
    public class Example051 : MonoBehaviour
    {
        private void Awake()
        {
            var html = string.Join(" ", Environment.GetCommandLineArgs().SkipWhile(w => !w.EndsWith("Example051")).Skip(1));
            if (html.Length > 0)
            {
                foreach (var model in RichPanelUtil.ParseRichTextToModels(html)) Print(model, 0);
            }

            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();

            var tester = new GameObject("ViewTester").AddComponent<ViewTester>();
            tester.parseBtn = Make<Button>(canvas, "Parse");
            tester.clearBtn = Make<Button>(canvas, "Clear");
            tester.sourceText = Make<InputField>(canvas, "Source");
            tester.parsedText = Make<Text>(canvas, "Parsed");
            tester.richInfoText = Make<Text>(canvas, "Tree");
            tester.richParent = Make<RectTransform>(canvas, "Rich");
        }

        private static T Make<T>(GameObject canvas, string name) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(canvas.transform, false);
            if (typeof(T) == typeof(Button)) go.AddComponent<Image>();
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        private static void Print(ModelBase model, int depth)
        {
            var line = new StringBuilder(new string(' ', depth * 2)).Append(model.GetType().Name);
            var text = model as TextModel;
            if (text != null)
            {
                line.Append(" bold=").Append(text.IsBold).Append(' ');
                foreach (var info in text.TextInfos) line.Append(info.ToRenderText());
            }
            Debug.Log(line.ToString());
            var li = model as LiItemModel;
            var children = li != null ? new List<ModelBase> { li.Model } : model.GetChilds();
            if (children != null) foreach (var child in children) Print(child, depth + 1);
        }
    }
}
