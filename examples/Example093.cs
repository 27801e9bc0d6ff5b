using System;
using System.Collections.Generic;
using System.Linq;
using MeldeLor.UI;
using MeldeLor.UI.Creator.Creator;
using MeldeLor.UI.Skin.Core;
using MeldeLor.UI.Spin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples
{
    // mono out/UnityPlayer.exe --start Examples.Example093 WIDGET [args]; WIDGET is one of the keys below.
    // Does the caller's part for 093's widgets: builds one through its creator (skinned with its local skin suite) or,
    // for the toast and the calendar, from the part's prefab, under a "Canvas", and prints what it reports.
    public class Example093 : MonoBehaviour
    {
        private static readonly Dictionary<string, Func<string[], GameObject>> Widgets =
            new Dictionary<string, Func<string[], GameObject>>(StringComparer.OrdinalIgnoreCase)
            {
                { "Image", a => new ImageCreator().CreateWithSkins(new ImageLocalSkinSuite { ImageSkinDefine = new ImageSkinDefine { AssetName = "图片_面板_默认" } }) },
                { "Button", a => Listen(new ButtonCreator().CreateWithSkins(new ButtonLocalSkinSuite())) },
                { "MessageBox", MessageBox },
                { "Toast", Toast },
                { "Calendar", Calendar },
                { "TimePicker", a => new TimePickerCreator().CreateWithSkins(new TimePickerLocalSkinSuite()) },
                { "Slider", Slider },
                { "Volume", a => new VolumeCreator().CreateWithSkins(new VolumeLocalSkin()) },
                { "Spin", a => new SpinCreator().CreateWithSkins(new SpinLocalSkinSuite()) },
            };

        private void Start()
        {
            var cmd = Environment.GetCommandLineArgs();
            var args = cmd.SkipWhile(w => !w.EndsWith("Example093")).Skip(1).ToArray();
            Func<string[], GameObject> build;
            if (args.Length == 0 || !Widgets.TryGetValue(args[0], out build))
            {
                Debug.Log("usage: --start Examples.Example093 " + string.Join("|", Widgets.Keys.ToArray()) + " [args]");
                return;
            }
            EventSystem.EnsureCurrent();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            var widget = build(args.Skip(1).ToArray());
            widget.transform.SetParent(canvas.transform, false);
            Debug.Log(widget.name + " built");
        }

        private static GameObject Listen(GameObject button)
        {
            button.GetComponent<Button>().onClick.AddListener(() => Debug.Log("onClick"));
            return button;
        }

        // The box wires its buttons in Awake, as a box instantiated from a saved template does; the creator's object is
        // that template. Its buttons are all named "Button": each is named by its caption so that `click` can tell them apart.
        private static GameObject MessageBox(string[] args)
        {
            var template = new MessageBoxCreator().Create();
            foreach (var button in template.GetComponent<MessageBox>().Buttons)
                button.name = button.GetComponentInChildren<Text>().text;
            var box = Instantiate(template);
            box.name = template.name;
            DestroyImmediate(template);
            box.GetComponent<MessageBox>().ClickEvent.AddListener(index => Debug.Log("ClickEvent " + index));
            return box;
        }

        // Toast [text] [seconds]
        private static GameObject Toast(string[] args)
        {
            var toast = Instantiate(Resources.Load<GameObject>("MeldeLor/Toast"));
            toast.name = "Toast";
            new ToastLocalSkin().Apply(toast);
            var seconds = args.Length > 1 ? float.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture) : 1.5f;
            toast.GetComponent<Toast>().ShowText(args.Length > 0 ? args[0] : "提示", seconds);
            return toast;
        }

        // Calendar [Solar|Lunar|WithFlag] [yyyy-mm-dd]
        private static GameObject Calendar(string[] args)
        {
            var go = Instantiate(Resources.Load<GameObject>("MeldeLor/Calendar"));
            go.name = "Calendar";
            var calendar = go.GetComponent<MeldeLor.UI.Calendar.Calendar>();
            calendar.OnSelectedDateTime.AddListener(d => Debug.Log("OnSelectedDateTime " + d.ToDateTime().ToString("yyyy-MM-dd")));
            if (args.Length > 0) calendar.CurrentStyle = (MeldeLor.UI.Calendar.Calendar.Style)Enum.Parse(typeof(MeldeLor.UI.Calendar.Calendar.Style), args[0], true);
            if (args.Length > 1)
            {
                // The year range must hold the date; the calendar takes today's range only when none is set.
                var date = DateTime.Parse(args[1], System.Globalization.CultureInfo.InvariantCulture);
                calendar.MaxYear = date.Year + 5;
                calendar.MinYear = date.Year - 5;
                calendar.CurrentDateTime = new MeldeLor.UI.Calendar.Calendar.CalendarDateTime(date);
            }
            return go;
        }

        // Slider [Normal|CircleNode|RectangleNode]
        private static GameObject Slider(string[] args)
        {
            var go = new SliderCreator().CreateWithSkins(new SliderLocalSkinSuite());
            var slider = go.GetComponent<SliderExtension>();
            slider.ShowInputField = true;
            if (args.Length > 0) slider.StyleEnum = (SliderStyle)Enum.Parse(typeof(SliderStyle), args[0], true);
            slider.OnValueChanged.AddListener(v => Debug.Log("OnValueChanged " + v));
            return go;
        }
    }
}
