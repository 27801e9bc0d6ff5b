/*
 * Builds the root of a menu: a 94 by 30 element with a transparent sliced Image and a Menu
 * component, put with all its descendants on the UI layer and then laid out as HorizontalRight.
 */
using System;
using MeldeLor.UI.Skin.Core;
using UnityEngine;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class MenuCreator : ControlCreator
    {
        //menu根节点的大小
        private readonly Vector2 _menuSize = new Vector2(94,30); 
        public override GameObject Create()
        {
            //获取根节点
            var root = UICreator.CreateUIElementRoot("Menu", _menuSize);
            //添加碰撞组件
            var image = root.AddComponent<Image>();
            image.type = Image.Type.Sliced;
            // Alpha 0 makes the image invisible while it stays on the object.
            image.color = new Color(1, 1, 1, 0);
            var menu = root.AddComponent<Menu>();
            
            var layer = LayerMask.NameToLayer("UI");
            root.layer = layer;
            var trans = menu.GetComponentsInChildren<Transform>();
            foreach (var tran in trans)
            {
                tran.gameObject.layer = layer;
            }
            menu.CurrentLayoutType = LayoutType.HorizontalRight;
            menu.ChangeLayoutType();
            return root;
        }
    }
}
