/*
 * Builds a collapsible list in which each child of the container found by GetContainer is a
 * section, and its title button shows or hides its content. AddItemToInspector checks a new
 * section with CheckItem, parents it to the container, and then runs RefreshInspectorData. That
 * pass restyles the container and wires the title text, icon and click toggle of every section.
 * Start runs the same pass for sections already in the scene. Fold state is kept only inside the
 * click closures.
 */
using System;
using System.Collections.Generic;
using MeldeLor.UI.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class FolderPanel : MonoBehaviour
    {
        [Tooltip("设置标题栏的打开状态图标")]
        public Sprite _titleIconOpen = null;
        [Tooltip("设置标题栏的关闭状态图标")]
        public Sprite _titleIconClose = null;

        private List<LayoutElement> _elementList = new List<LayoutElement>();
        private List<Button> _buttonList = new List<Button>();
        private List<Transform> _containerList = new List<Transform>();
        private Transform _container;
        
        private void Start()
        {
            RefreshInspectorData();
        }

        /// <summary>
        /// 清空子Item
        /// </summary>
        public void ClearAllInspectorItem()
        {
            _container = GetContainer();
            // Object.Destroy waits until the end of the frame, so childCount stays the same during
            // the loop and index i reaches every child; Resources.UnloadUnusedAssets is called
            // after each one.
            for (int i = 0; i < _container.childCount; i++)
            {
                if(_container.childCount>0)
                    Destroy(_container.GetChild(i).gameObject);
                else
                    return;
                Resources.UnloadUnusedAssets();
            }
        }
        /// <summary>
        /// 添加子item
        /// </summary>
        /// <param name="itemObj"></param>
        public void AddItemToInspector(GameObject itemObj)
        {
            // Validation comes first, so a rejected item is never parented to the container.
            CheckItem(itemObj);

            _container = GetContainer();
            // SetParent keeps the item's world position, because worldPositionStays defaults to
            // true.
            itemObj.transform.SetParent(_container);
            // Re-runs setup for every child, including ones set up before; each title button's
            // click listeners are replaced, and its current fold state is kept.
            RefreshInspectorData();
        }
        /// <summary>
        /// 检测子item是否合法
        /// </summary>
        /// <param name="item"></param>
        /// <exception cref="ArgumentNullException"></exception>
        private void CheckItem(GameObject item)
        {
            // Each check throws ArgumentNullException whose argument names the missing part: the
            // item itself, its LayoutElement, its VerticalLayoutGroup, or a direct child called
            // TitleButton or Content.
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            var layoutElement = item.GetComponent<LayoutElement>();
            if (layoutElement == null)
                throw new ArgumentNullException("layoutElement 请给子项添加LayoutElement");
            var verticalLayout = item.GetComponent<VerticalLayoutGroup>();
            if (verticalLayout == null)
                throw new ArgumentNullException("verticalLayout 请给子项添加VerticalLayoutGroup");
            var buttonItem = item.transform.Find("TitleButton");
            if (buttonItem == null)
                throw new ArgumentNullException("buttonItem 请在item中添加标题按钮");
            var content = item.transform.Find("Content");
            if (content == null)
                throw new ArgumentNullException("content 请在item中添加内容容器");
        }

        /// <summary>
        /// 刷新子item的数据
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        public void RefreshInspectorData()
        {
            _container = GetContainer();
            //设置Container样式
            _container.GetComponent<Image>().color =new Color32(90,90,90,255);
            _container.GetComponent<VerticalLayoutGroup>().spacing = 0.5f;
            
            for (int i = 0; i < _container.childCount; i++)
            {
                var elementItem = _container.GetChild(i).GetComponent<LayoutElement>() ?? _container.GetChild(i).gameObject.AddComponent<LayoutElement>();
                if (elementItem == null)
                    return;
                var buttonItem = elementItem.transform.Find("TitleButton").GetComponent<Button>();
                if (buttonItem == null)
                    throw new ArgumentNullException("buttonItem 找不到content下的Titlebutton");
                
                // The title label shows the section GameObject's name, so renaming the object
                // renames the section.
                buttonItem.GetComponentInChildren<Text>().text = elementItem.name;
                
                var img = buttonItem.transform.Find("Image").GetComponent<Image>();
                if (img == null)
                    throw new ArgumentNullException("img 找不到icon对应的image");
                img.sprite = _titleIconOpen;
                //默认设置打开文件夹关闭的图标
                var content = elementItem.transform.GetChild(1).gameObject;
                
                // Each section keeps its own fold state in this captured local; it starts from the
                // content's current visibility, and the icon is set to match.
                var hide = !content.activeSelf;
                img.sprite = hide ? _titleIconClose : _titleIconOpen;
                buttonItem.onClick.RemoveAllListeners();
                buttonItem.onClick.AddListener(() =>
                {
                    // Example: if the content starts inactive, hide is true and the close icon
                    // shows; one click makes hide false, sets the open icon and activates the
                    // content.
                    hide = !hide;
                    if (hide)
                    {
                        //关闭状态
                        ChangeStatus(img, content,_titleIconClose,false);
                    }
                    else
                    {
                        //打开状态
                        ChangeStatus(img, content,_titleIconOpen,true);
                    }

                });
            }
        }

        /// <summary>
        /// Keeps the icon and the content visibility in step; the caller passes the sprite that
        /// matches isOpen.
        /// </summary>
        private void ChangeStatus(Image img ,GameObject content,Sprite currentSprite,bool isOpen)
        {
            img.sprite = currentSprite;
            content.SetActive(isOpen);
        }
        
        private void AddToList(LayoutElement elementItem, Button buttonItem, Transform content)
        {
            _elementList.Add(elementItem);
            _buttonList.Add(buttonItem);
            _containerList.Add(content);
        }
        
        private void ClearList()
        {
            _elementList.Clear();
            _buttonList.Clear();
            _containerList.Clear();
        }

        private Transform GetContainer()
        {
            // The container is the first ContentSizeFitter on this object or an active descendant,
            // so a different fitter found earlier in the hierarchy would be used instead.
            var trans = transform.GetComponentInChildren<ContentSizeFitter>().transform;
            if(trans == null)
                throw new ArgumentNullException("container");
            return trans;
        }
    }
}
