/*
 * Binds a section row's icon, progress slider, title and button in Awake; a click only writes a
 * warning to the log.
 */
using PlayerShellPlugin.Common.Log;
using UnityEngine;
using UnityEngine.UI;

namespace PlayerShellPlugin.Scripts.Widget.MarkUIs
{
    class MarkSectionItem : MonoBehaviour
    {
        [SerializeField]
        private GameObject nextIcon;

        [SerializeField]
        private Button playBtn;

        [SerializeField]
        private Slider progressSlider;

        [SerializeField]
        private Text titleText;

        private void Awake()
        {
            nextIcon = transform.Find("NextIcon").gameObject;
            progressSlider = transform.Find("Progress").GetComponent<Slider>();
            titleText = transform.Find("Title").GetComponent<Text>();
            // Unlike MarkChapterItem, the button is taken from this object itself rather than from
            // a PlayBtn child.
            playBtn = gameObject.GetComponent<Button>();
            playBtn.onClick.AddListener(OnClick);
        }
        private void OnClick()
        {
            PlayerLogger.LogWarning("OnClick");
        }
    }
}
