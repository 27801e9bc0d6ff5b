using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// Builds the voice recorder: "VisualView/VoiceVisual/PlayHead/line" (the ruler's play head), and under "Bottom"
    /// the time and tips texts ("BottomTime/Time", "BottomTips/Tips"), the microphone level panel ("PureModeMic" with
    /// "Tips/Tips", "Mic/MicIcon" and the progress bar "Mic/voiceSlider") and its time ("PureModeTime/Time"), and the
    /// "BottomOperate" buttons Delete, Play (a toggle), Record, Confirm and Save; then the VoiceRecorder, an
    /// AudioSource and the VoiceFunc that runs them. The designer's part controls mount on these.
    /// </summary>
    public class VoiceRecordCreator : ControlCreator
    {
        public override GameObject Create()
        {
            var root = UICreator.CreateUIElementRoot("VoiceRecord", new Vector2(400, 200));
            root.AddComponent<Image>().type = Image.Type.Sliced;

            var visual = UICreator.CreateUIObject("VoiceVisual", UICreator.CreateUIObject("VisualView", root));
            var line = new UguiImageCreator().Create(UICreator.CreateUIObject("line", UICreator.CreateUIObject("PlayHead", visual)));
            ((RectTransform)line.transform).sizeDelta = new Vector2(2, 100);

            var bottom = UICreator.CreateUIObject("Bottom", root);
            Text(UICreator.CreateUIObject("BottomTime", bottom), "Time", "00:00");
            Text(UICreator.CreateUIObject("BottomTips", bottom), "Tips", "");
            Text(UICreator.CreateUIObject("PureModeTime", bottom), "Time", "00:00");
            var pure = UICreator.CreateUIObject("PureModeMic", bottom);
            Text(UICreator.CreateUIObject("Tips", pure), "Tips", "");
            var mic = UICreator.CreateUIObject("Mic", pure);
            new UguiImageCreator().Create(UICreator.CreateUIObject("MicIcon", mic));
            var slider = new PlayProgressCreator().Create();
            slider.name = "voiceSlider";
            Utility.SetParentAndAlign(slider, mic);

            var operate = UICreator.CreateUIObject("BottomOperate", bottom);
            operate.AddComponent<HorizontalLayoutGroup>().spacing = 8;
            Button(operate, "Delete");
            var play = new UguiToggleCreator().Create();
            play.name = "Play";
            Utility.SetParentAndAlign(play, operate);
            play.transform.Find("Label").GetComponent<Text>().text = "";
            Button(operate, "Record");
            Button(operate, "Confirm");
            Button(operate, "Save");

            root.AddComponent<VoiceRecorder>();
            root.AddComponent<AudioSource>();
            root.AddComponent<VoiceFunc>();
            return root;
        }

        private static void Text(GameObject parent, string name, string text)
        {
            new UguiTextCreator().Create(UICreator.CreateUIObject(name, parent)).GetComponent<Text>().text = text;
        }

        private static void Button(GameObject parent, string name)
        {
            var button = new UguiButtonCreator().Create();
            button.name = name;
            Utility.SetParentAndAlign(button, parent);
            button.transform.Find("Text").GetComponent<Text>().text = "";
        }
    }
}
