using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    /// <summary>
    /// The designer's settings of a uGUI Scrollbar on the same object: its style (Normal shows the "up" and "down" arrow
    /// buttons and keeps the "Sliding Area" between them, Level hides them and gives the track its whole length),
    /// direction, handle size and steps; a click on "up" moves the value back by Increment, on "down" forward.
    /// </summary>
    [RequireComponent(typeof(Scrollbar))]
    public class ScrollbarExtend : MonoBehaviour
    {
        public const float ArrowSize = 20f;

        private ScrollbarStyleType _styleType = ScrollbarStyleType.Normal;

        private Scrollbar Scrollbar => GetComponent<Scrollbar>();

        public ScrollbarStyleType StyleType
        {
            get { return _styleType; }
            set
            {
                _styleType = value;
                var normal = value == ScrollbarStyleType.Normal;
                SetActive("up", normal);
                SetActive("down", normal);
                var area = transform.Find("Sliding Area") as RectTransform;
                if (area == null) return;
                var inset = normal ? ArrowSize : 0f;
                var vertical = IsVertical;
                area.offsetMin = vertical ? new Vector2(0f, inset) : new Vector2(inset, 0f);
                area.offsetMax = vertical ? new Vector2(0f, -inset) : new Vector2(-inset, 0f);
            }
        }

        public ScrollbarDirection Direction
        {
            get { return (ScrollbarDirection)Scrollbar.direction; }
            set
            {
                Scrollbar.SetDirection((Scrollbar.Direction)value, true);
                PlaceArrows();
                StyleType = _styleType;
            }
        }

        public float Size
        {
            get { return Scrollbar.size; }
            set { Scrollbar.size = value; }
        }

        public int Steps
        {
            get { return Scrollbar.numberOfSteps; }
            set { Scrollbar.numberOfSteps = value; }
        }

        public float Increment { get; set; } = 0.1f;

        private bool IsVertical => Scrollbar.direction == UnityEngine.UI.Scrollbar.Direction.BottomToTop ||
                                   Scrollbar.direction == UnityEngine.UI.Scrollbar.Direction.TopToBottom;

        private void Awake()
        {
            Listen("up", -1);
            Listen("down", 1);
        }

        private void Listen(string arrow, int sign)
        {
            var child = transform.Find(arrow);
            var button = child == null ? null : child.GetComponent<Button>();
            if (button != null) button.onClick.AddListener(() => Scrollbar.value += sign * Increment);
        }

        private void SetActive(string child, bool active)
        {
            var arrow = transform.Find(child);
            if (arrow != null) arrow.gameObject.SetActive(active);
        }

        /// <summary>"up" at the start of the bar's axis (left, or bottom), "down" at its end.</summary>
        private void PlaceArrows()
        {
            var vertical = IsVertical;
            foreach (var end in new[] { "up", "down" })
            {
                var arrow = transform.Find(end) as RectTransform;
                if (arrow == null) continue;
                var at = end == "up" ? 0f : 1f;
                arrow.anchorMin = arrow.anchorMax = vertical ? new Vector2(0.5f, at) : new Vector2(at, 0.5f);
                arrow.pivot = vertical ? new Vector2(0.5f, at) : new Vector2(at, 0.5f);
                arrow.anchoredPosition = Vector2.zero;
                arrow.sizeDelta = new Vector2(ArrowSize, ArrowSize);
            }
        }
    }
}
