/*
 * Keeps a ToggleGroup's allowSwitchOff in step with a serialized flag: Awake pushes the stored
 * flag to the ToggleGroup on the object, and the setter writes both, adding a ToggleGroup when
 * none is cached yet.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class RadioGroup : MonoBehaviour
    {
        [SerializeField]
        private bool _allowSwitchOff = false; //用于保存的值

        private ToggleGroup _toggleGroup; //获取组件

        public bool AllowSwitchOff
        {
            get => _allowSwitchOff;
            set
            {
                if (_toggleGroup == null)
                {
                    _toggleGroup = gameObject.AddComponent<ToggleGroup>();
                }

                _toggleGroup.allowSwitchOff = value;
                _allowSwitchOff = value;
            }
        }

        private void Awake()
        {
            _toggleGroup = transform.GetComponent<ToggleGroup>();
            _toggleGroup.allowSwitchOff = _allowSwitchOff;
        }
        public ToggleGroup ToggleGroup => _toggleGroup;
    }
}
