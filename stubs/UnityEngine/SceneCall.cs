// Part of the Unity engine stand-in: a persistent event call of a scene (what Unity keeps in a Button's onClick in the
// scene file), written in the stand-in's prefab text as a SceneCall component beside the Button naming the target
// component (its object, by default this one) and method: at Awake the call is added to the button's onClick and
// runs the method through SendMessage.
using UnityEngine.UI;

namespace UnityEngine
{
    public class SceneCall : MonoBehaviour
    {
        public Component target;
        public string method;

        private void Awake()
        {
            var receiver = target != null ? target : this;
            var button = GetComponent<Button>();
            if (button != null) button.onClick.AddListener(() => receiver.SendMessage(method));
        }
    }
}
