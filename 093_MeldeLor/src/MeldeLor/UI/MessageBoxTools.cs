/*
 * Builds message box buttons in code and supplies the preset button sets. Each IMessageBoxButton
 * class pairs a fixed label from GetText with a MessageBoxValue from OnClick, and each factory
 * returns a fixed, ordered array of them. MessageBoxButtonCreator maps a MessageBoxDefaultType to
 * a factory and turns one button description into a styled Button GameObject with a centered
 * label. MessageBoxDefaultValue holds the default title, message and type.
 */
using MeldeLor.UI.Extension;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    internal class MessageBoxButtonCreator
    {
        /// <summary>
        /// The result has no parent, so the caller places it, for example under a layout group,
        /// where its LayoutElement asks for 87 by 27 units. Only GetText is used here; the button's
        /// OnClick value is not attached to the click.
        /// </summary>
        public GameObject CreateButton(IMessageBoxButton item)
        {
            //创建默认button
            GameObject buttonObj = new GameObject("Button");
            var image=buttonObj.AddComponent<Image>();
            image.color=new Color(233/255f,233/255f,233/255f,1);
            var viewButton= buttonObj.AddComponent<Button>();
            
            //设置Button颜色
            var cb=new UnityEngine.UI.ColorBlock();
            // Gray levels 233, 220 and 200 darken the button from normal to hover to pressed,
            // fading over 0.1 s.
            cb.normalColor=new Color(233/255f,233/255f,233/255f,1);
            cb.highlightedColor=new Color(220/255f,220/255f,220/255f,1);
            cb.pressedColor=new Color(200/255f,200/255f,200/255f,1);
            cb.colorMultiplier = 1;
            cb.fadeDuration=.1f;
            viewButton.colors = cb;
            var element=buttonObj.AddComponent<LayoutElement>();
            element.preferredHeight = 27f;
            element.preferredWidth = 87f;
            CreateText(item,buttonObj);
            return  buttonObj;
        }

        private void CreateText(IMessageBoxButton item,GameObject o)
        {
            GameObject textObj = new GameObject("Text");
            textObj.transform.SetParent(o.transform);

            // Adding the Text component gives the object a RectTransform, which the lines below
            // fetch.
            var text = textObj.AddComponent<Text>();
            text.text = item.GetText();
            text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            text.color=new Color(50/255f,50/255f,50/255f,1);
            text.alignment = TextAnchor.MiddleCenter;
            RectTransform rt = textObj.GetComponent<RectTransform>();
            // Anchors at 0 and 1 with zero offsets stretch the label over the whole button, so it
            // resizes with the button.
            rt.anchorMax = Vector2.one;
            rt.anchorMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
            rt.anchoredPosition3D = Vector3.zero;
        }

        /// <summary>
        /// 创建buttonfactory
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IButtonFactory CreateButtonFactory(MessageBoxDefaultType type)
        {
            // A type not handled by the switch leaves factory null, so the caller gets null rather
            // than an exception.
            IButtonFactory factory = null;
            switch (type)
            {
                case MessageBoxDefaultType.MB_OK:
                    factory = new OKButtonFactory();
                    break;
                case MessageBoxDefaultType.MB_OKCANCEL:
                    factory = new OKCancelFactory();
                    break;
                case MessageBoxDefaultType.MB_YESNO:
                    factory = new YesNoButtonFactory();
                    break;
                case MessageBoxDefaultType.MB_YESNOCANCEL:
                    factory = new YesNoCancelFactory();
                    break;
                case MessageBoxDefaultType.MB_RETRYCANCEL:
                    factory = new RetryCancelFactory();
                    break;
                case MessageBoxDefaultType.MB_ABORTRETRYIGNORE:
                    factory = new AbortRetryIgnoreFactory();
                    break;
            }

            return factory;
        }
    }

    #region MessageBoxIButton

    //终止
    public class AbortButton : IMessageBoxButton
    {
        public string GetText()
        {
            return "终止";
        }

        /// <summary>
        /// Every button class follows this pattern of one fixed label and one MessageBoxValue; this
        /// one returns IDABORT.
        /// </summary>
        public MessageBoxValue OnClick()
        {
            return MessageBoxValue.IDABORT;
        }
    }
    //取消
    public class CancelButton : IMessageBoxButton
    {
        public string GetText()
        {
            return "取消";
        }

        public MessageBoxValue OnClick()
        {
            return MessageBoxValue.IDCANCEL;
        }
    }
    //忽略
    public class IgnoreButton : IMessageBoxButton
    {
        public string GetText()
        {
            return "忽略";
        }

        public MessageBoxValue OnClick()
        {
            return MessageBoxValue.IDIGNORE;
        }
    }
    //否
    public class NoButton : IMessageBoxButton
    {
        public string GetText()
        {
            return "否";
        }

        public MessageBoxValue OnClick()
        {
            return MessageBoxValue.IDNO;
        }
    }
    //确定
    public class OKButton : IMessageBoxButton
    {
        public string GetText()
        {
            return "确定";
        }

        public MessageBoxValue OnClick()
        {
            return MessageBoxValue.IDOK;
        }
    }
    //重试
    public class RetryButton : IMessageBoxButton
    {
        public string GetText()
        {
            return "重试";
        }

        public MessageBoxValue OnClick()
        {
            return MessageBoxValue.IDRETRY;
        }
    }
    //是
    public class YesButton : IMessageBoxButton
    {
        public string GetText()
        {
            return "是";
        }

        public MessageBoxValue OnClick()
        {
            return MessageBoxValue.IDYES;
        }
    }


    #endregion

    #region ButtonFactory

    public class AbortRetryIgnoreFactory : IButtonFactory
    {
        public IMessageBoxButton[] CreateButtons()
        {
            // Each array keeps a fixed order, here abort, retry, ignore; OKCancelFactory, for
            // example, gives OK and then Cancel.
            return new IMessageBoxButton[] {new AbortButton(), new RetryButton(), new IgnoreButton()};
        }
    }

    public class OKButtonFactory:IButtonFactory
    {
        public IMessageBoxButton[] CreateButtons()
        {
            return new IMessageBoxButton[]{new OKButton()};
        }
    }
    
    public class OKCancelFactory:IButtonFactory
    {
        public IMessageBoxButton[] CreateButtons()
        {
            return new IMessageBoxButton[]{new OKButton(),new CancelButton()};
        }
    }
    
    /// <summary>
    /// Unlike most of the other factories, this one and YesNoCancelFactory are internal, so only
    /// this assembly can create them directly.
    /// </summary>
    internal class RetryCancelFactory:IButtonFactory
    {
        public IMessageBoxButton[] CreateButtons()
        {
            return new IMessageBoxButton[]{new RetryButton(),new CancelButton()};
        }
    }
    
    public class YesNoButtonFactory:IButtonFactory
    {
        public IMessageBoxButton[] CreateButtons()
        {
            return new IMessageBoxButton[]{new YesButton(),new NoButton()};
        }
    }
    
    internal class YesNoCancelFactory:IButtonFactory
    {
        public IMessageBoxButton[] CreateButtons()
        {
            return new IMessageBoxButton[]{new YesButton(),new NoButton(),new CancelButton()};
        }
    }

    #endregion

    #region DefaultValue

    internal class MessageBoxDefaultValue
    {
        public const string Title = "标题";
        public const string Message = "这是您需要显示的内容";
        /// <summary>
        /// The default type is the OK/Cancel pair, which CreateButtonFactory maps to
        /// OKCancelFactory.
        /// </summary>
        public const MessageBoxDefaultType DefaultType = MessageBoxDefaultType.MB_OKCANCEL;
    }

    #endregion
}
