/*
 * A test component that shows a serialized View through the IUIInspector on its GameObject in
 * Start and clears it in OnDestroy. View holds one field of each kind tried: int, float, string,
 * Sprite, Color, vectors and two enums.
 */
using System.Collections.Generic;
using Inspector.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Inspector {
    [RequireComponent(typeof (IUIInspector))]
    public class UIInspectorTests : MonoBehaviour {
        public enum Direction {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom,
        }

        public enum MyEnum {
            /// <summary>
            /// Later members count up from A, so B is 11 and C is 12. This gives an enum whose
            /// values do not start at zero.
            /// </summary>
            A = 10,
            B,
            C
        }

        [System.Serializable]
        class View {
            /// <summary>
            /// Private and not marked SerializeField, so Unity's serializer leaves it out of the
            /// saved View data.
            /// </summary>
            bool _isTrue;
            public int Int;
            public float Float;
            public string String;
            public Sprite Sprite;
            public Color Color = Color.clear;
            public Vector2 Vector2 = Vector2.right;
            public Vector3 Vector3 = Vector3.forward;
            public Vector4 Vector4;
            public Direction Direction;
            public MyEnum MyEnum;


            /// <summary>
            /// The default of 1 lies inside the 0.4 to 1.2 range given to the attribute.
            /// </summary>
            [DropdownRange(0.4f, 1.2f)]
            public float TestFloat = 1;


            [ContextMenu("Increment")]

            void ContextInt() {
                // Clamping after the increment caps the value at 100; at 100, an increment yields
                // 101, which is clamped back to 100.
                Int++;
                Int = Mathf.Clamp(Int, 0, 100);
            }


            [ContextMenu("Increment")]
            void ContextFloat() {
                // For example, 0.9 becomes 1.1 and is clamped to 1, so repeated use stops at 1.
                Float += 0.2f;
                Float = Mathf.Clamp(Float, 0, 1);
            }
        }

        class xxxx
        {
            
        }
        [ShowInInspector]
        class NestedView
        {
            public int _nestedView;
            public int _b;

            public xxxx x;
        }

        class NestedView2
        {
            public int x;
        }

        class CustomNestedViewProperty : Inspector.UI.Property
        {
            protected override void OnInspectorGUI()
            {
                // Returning before base.OnInspectorGUI skips the default drawing only for
                // NestedView2 targets; every other target is drawn normally.
                if (Target is NestedView2) return;
                base.OnInspectorGUI();
            }
        }

        class ViewEditor : Editor {
            static readonly string[] testStrings = new string[] {};
            static readonly string[] _fonts = new[] { "Arial", "微软雅黑", "阿里普惠体", "华文行楷", "隶书", "宋体" };


            private IInspectorProperty _intProperty;
            private IInspectorProperty _floatProperty;
            private string _font = "Arial";

            public override void OnStart()
            {
                // The as cast yields null when the target is not a View instead of throwing.
                var view = inspectorObject.TargetObject as View;
            }

            /// <summary>
            /// Its signature matches the Action&lt;string&gt; taken by InspectorLayout.StringPopup,
            /// so it can serve as that popup's onSelect callback. It keeps the chosen name in
            /// _font.
            /// </summary>
            void OnSelectFont(string obj) {
                _font = obj;
                Debug.Log("Font:" + obj);
            }

           

            public override void OnInspectorGUI() {
            }
        }

        public int test = 0;
        public List<int> a = new List<int>()
        {
            1,2,3
        };

        private IUIInspector Inspector;
        [SerializeField] private View _view = new View();

        private void Start() {
           
            // Looks the inspector up through its interface on the same GameObject, so any
            // component that implements IUIInspector there is used.
            Inspector = GetComponent<IUIInspector>();
            // Show expects an object array, so the single View instance is wrapped in a
            // one-element array.
            Inspector.Show(new object[] {_view});
        }

        private void OnDestroy() {
            // Clearing on destroy releases what the inspector built for _view. This relies on
            // Start having assigned Inspector.
            Inspector.Clear();
        }
    }
}
