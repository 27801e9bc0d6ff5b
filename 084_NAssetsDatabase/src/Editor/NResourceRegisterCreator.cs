/*
 * Builds, in code, a UI panel of three rows under a VerticalLayoutGroup root. The first row holds
 * a label and a Dropdown; the next two binder rows each hold a label, an InputField and "+" and
 * "-" buttons, and are created inactive. Each element comes from a small factory and is then
 * positioned by SetRectsLayout with top anchors and fixed offsets, making every row 30 units high.
 * The returned root has no parent; the caller places it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NAssetsDatabase.Editor
{
    /// <summary>
    /// 创建 NResourceRegister
    /// 
    /// UI 层级结构:
    ///   +- NResourceRegister (GameObject)
    ///    |--A Category (GameObject)
    ///      |--A Label
    ///      |--A Dropdown   #  包含子节点 (Label, Template)
    ///     
    ///    |--A AssetPack (GameObject)
    ///      |--A Label
    ///      |--A InputField
    ///      |--A Bind
    ///      |--A Unload  
    /// 
    ///    |--A AssetBinder (GameObject)
    ///      |--A Label
    ///      |--A InputField  
    ///      |--A Bind  
    ///      |--A Unload     
    /// </summary>
    public class NResourceRegisterCreator
    {
        public GameObject Create()
        {
            // Creation order fixes sibling order, which the vertical layout follows: the category
            // row on top, then the pack row, then the asset row.
            var root = CreateRoot();
            CreatCategory(root);
            CraeteAssetBinder("AssetPack", "资  源 包", root);
            CraeteAssetBinder("AssetBinder", "资       源", root);
            return root;
        }

        private GameObject CreateRoot()
        {
            var go = new GameObject("NResourceRegister");
            var parentLayout = go.AddComponent<VerticalLayoutGroup>();
            // The layout group controls and stretches width but leaves height alone, so each row
            // keeps the 30 units set by its own offsets.
            parentLayout.childControlWidth = parentLayout.childForceExpandWidth = true;
            parentLayout.childControlHeight = parentLayout.childForceExpandHeight = false;
            // With anchors and pivot at the top-left, size is offsetMax minus offsetMin: 782.5 -
            // 500 = 282.5 wide and -423 - (-513) = 90 high, room for three 30-unit rows.
            SetRectsLayout(go, Vector2.up, Vector2.up, Vector2.up, new Vector2(500, -513), new Vector2(782.5f, -423f));
            return go;
        }

        private void CreatCategory(GameObject root)
        {
            var category = CreateItemGroup("Category", root.transform);
            SetRectsLayout(category, Vector2.up, Vector2.up, Vector2.up, new Vector2(0, -30), new Vector2(282.5f, 0));
            var categoryLabel = CreateText("Label", "资源类型", Color.white, category.transform);
            SetRectsLayout(categoryLabel.gameObject, Vector2.zero, Vector2.up, Vector2.up, new Vector2(0, -30), new Vector2(60, 0));
            var categoryDropdown = CreateDropdown(category.transform);
            // The anchors span the top edge, so the dropdown stretches from 70 units in, past the
            // 60-wide label, to the right edge, and is 30 high.
            SetRectsLayout(categoryDropdown, Vector2.right, Vector2.up, Vector2.one, new Vector2(70, -30), new Vector2(0, 0));
        }

        private void CraeteAssetBinder(string aliasGroup, string tValue, GameObject root)
        {
            var binder = CreateItemGroup(aliasGroup, root.transform);
            SetRectsLayout(binder, Vector2.up, Vector2.up, Vector2.up, new Vector2(0,  -60), new Vector2(282.5f, -30f));
            var binderLabel = CreateText("Label", tValue, Color.white, binder.transform);
            SetRectsLayout(binderLabel.gameObject, Vector2.zero,     Vector2.up, Vector2.up, new Vector2(0,  -30), new Vector2(60,    0));
            var binderInput = CreateInputField(binder.transform);
            // The right offset of -64 leaves room for two 30-wide buttons plus two 2-unit gaps:
            // Bind spans -62 to -32 and Unload spans -30 to 0 from the right edge.
            SetRectsLayout(binderInput.gameObject, Vector2.one * 0.5f, Vector2.up, Vector2.one, new Vector2(70,  -30), new Vector2(-64,  0));
            var binderBind  = CreateButton("Bind", "+",  binder.transform);
            SetRectsLayout(binderBind.gameObject, Vector2.up,   Vector2.one, Vector2.one,  new Vector2(-62, -30), new Vector2(-32,  0));
            var binderUnload  = CreateButton("Unload", "-",  binder.transform);
            SetRectsLayout(binderUnload.gameObject, Vector2.up,   Vector2.one, Vector2.one,  new Vector2(-30, -30), new Vector2(0,  0));
            // Binder rows start hidden, and nothing in this class activates them.
            binder.SetActive(false);
        }

        private InputField CreateInputField(Transform parent)
        {
            var go = new GameObject("InputField");
            go.AddComponent<Image>().raycastTarget = false;
            var inputField = go.AddComponent<InputField>();
            go.transform.SetParent(parent);
            
            var label = CreateText("Text", string.Empty, Color.black, go.transform);
            label.raycastTarget = false;
            SetRecttransformFullLayout(label.gameObject);
            // Linking the child Text makes typed input render in that child.
            inputField.textComponent = label;
            return inputField;
        }

        private Text CreateText(string aliasText, string value, Color color, Transform parent)
        {
            // DefaultControls.CreateText returns a new GameObject that already has a RectTransform
            // and a Text, so callers can lay it out at once.
            Text label = DefaultControls.CreateText(new DefaultControls.Resources()).GetComponent<Text>();
            label.gameObject.name = aliasText;
            label.text = value;
            label.color = color;
            // Rich text is off, so markup passed as a label value shows literally.
            label.supportRichText = false;
            label.alignment = TextAnchor.MiddleLeft;
            label.transform.SetParent(parent);
            return label;
        }

        private Button CreateButton(string btnAliasText, string textValue, Transform parent)
        {
            var go = new GameObject(btnAliasText);
            var image = go.AddComponent<Image>();
            image.sprite = Resources.Load<Sprite>("");
            var button = go.AddComponent<Button>();
            go.transform.SetParent(parent);

            var label = CreateText("Text", textValue, Color.black, go.transform);
            label.alignment = TextAnchor.MiddleCenter;
            SetRecttransformFullLayout(label.gameObject);
            return button;
        }

        private GameObject CreateDropdown(Transform parent)
        {
            GameObject go = DefaultControls.CreateDropdown(new DefaultControls.Resources());
            go.transform.SetParent(parent);
            return go;
        }

        private GameObject CreateItemGroup(string aliasText, Transform parent)
        {
            GameObject go = new GameObject(aliasText);
            // A bare GameObject has only a Transform; without this RectTransform, SetRectsLayout's
            // GetComponent would return null.
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent);
            return go;
        }

        /// <summary>
        /// Makes captions fill their button or input exactly, using corner anchors and zero
        /// offsets.
        /// </summary>
        private void SetRecttransformFullLayout(GameObject obj)
        {
            var rect = obj.GetComponent<RectTransform>();
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
        }

        private void SetRectsLayout(GameObject target, Vector2 pivot, Vector2 anchorMin, Vector2 anchorMax, Vector2 offsetMin, Vector2 offsetMax)
        {
            // Pivot and anchors are set before the offsets because changing either afterwards
            // keeps anchoredPosition and sizeDelta, which would shift the offsets just written.
            var rect = target.GetComponent<RectTransform>();
            rect.pivot     = pivot;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            rect.offsetMin = offsetMin;
            rect.offsetMax = offsetMax;
        }
    }
}
