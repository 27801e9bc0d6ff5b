/*
 * Turns a click on an e-book page into one of many subscriber events. HandlePointerClick finds the
 * UI object under the pointer and hands it to OnClickBook, which branches on the current book
 * format. For GUI books the command string comes from the object's control data. For EPUB books it
 * comes from the nearest element's eventData, or else from that element's own hit test.
 * BookClickEvent matches the command string by prefix, strips the prefix and raises the matching
 * event. The boolean result tells the caller whether to stop page turning, and subscribers attach
 * through the lazily created singleton Instance.
 */
using System;
using System.Text.RegularExpressions;
using basecode;
using EBookPlugin.Scripts.Language;
using UnityEngine;

namespace EBookPlugin.Scripts
{
    /// <summary>
    /// 点击对象解析
    /// </summary>
    public class SelectObjectParse : MonoBehaviour, IMouseMsgHandler
    {
        /// <summary>
        /// Each click raises at most one of these events. An unsubscribed (null) event usually
        /// makes the click return false so page turning goes ahead, but several prefixes return
        /// true even when nothing is subscribed.
        /// </summary>
        public event Action<GameObject> clickObjectHandler;
        public event Action<string> clickVrHandler;
        public event Action<string> clickVideoHandler;
        public event Action<string> clickUrlHandler;
        public event Action<string, bool> clickBtnHandler;
        public event Action<string> clickImageBtnHandler;
        public event Action<string> clickCourseHandler;
        public event Action<string, string>  cbClickGoodQuestion;
        public event Action<string>  cbClickForum; 
        public event Action<string, string, string, string> clickCataReourceHandler;
        public event Action<string> clickGotoPageHandler;
        public event Action<string> clickLannerexGameHandler;
        public event Action<string> clickLannerexPcGameHandler;
        public event Action<string> clickLanbeTecPcHandler;
        public event Action<string> clickPhysicsLabPcHandler;
        public event Action<string> clickReadText;
        public event Action<string> clickWordsCard;
        public event Action<string> click3DModelHandle;
        public event Action<string> clickActivitycourseWeb;

        /// <summary>
        /// These two prefixes are constants and their Length drives Substring. The other prefixes
        /// use literal offsets that equal their own lengths, e.g. "openvr:" is 7 characters.
        /// </summary>
        private const string Read_Text = "readtext:";
        private const string Words_Card = "wordscard:";

        private static SelectObjectParse s_instance;

        public static SelectObjectParse Instance
        {
            get
            {
                // Unity's overloaded == also reports a destroyed component as null, so a destroyed
                // instance is replaced by a fresh GameObject here. It is kept across scene loads
                // by DontDestroyOnLoad.
                if (s_instance == null)
                {
                    var obj = new GameObject("SelectObjectParse");
                    s_instance = obj.AddComponent<SelectObjectParse>();
                    DontDestroyOnLoad(obj);
                }

                return s_instance;
            }
        }

        /// <summary>
        /// 点击解析
        /// </summary>
        /// <returns>返回true，不继续执行翻页</returns>
        public bool OnClickBook(GameObject go, Vector2 pos)
        {
            // Returning false lets the page turn proceed when nothing was hit.
            if (go == null)
            {
                Debug.LogError("SelectObjectParse input GameObject is null");
                return false;
            }

            // NDZ books never consume clicks; any format not listed falls out of the switch, logs
            // an error and also returns false.
            var param = BookController.EBookController.GetInstance().GetCurBookType();
            switch (param)
            {
                case EBookConvertPlugin.Scripts.BookFormat.EBookFormat.GUI:
                    return GuiBookClickEvent(go);
                case EBookConvertPlugin.Scripts.BookFormat.EBookFormat.EPUB:
                    return EpubBookClickEvent(go, pos);
                case EBookConvertPlugin.Scripts.BookFormat.EBookFormat.NDZ:
                    return false;
            }

            Debug.LogError("当前类型的课本暂未支持点击事件");
            return false;
        }
        
        private bool GuiBookClickEvent(GameObject go)
        {
            if (go == null)
            {
                return false;
            }
            
            // The control's Data is handed to BookClickEvent as the command string; with no
            // control or no data, the click is not consumed.
            Common._3dpControl.IControl control = Common._3dpControl.ControlUtility.Get3DpControl<Common._3dpControl.IControl>(go);
            if (control == null || control.Data == null)
            {
                return false;                
            }

            return BookClickEvent(control.Data, go);
        }
        
        // epub课本版本
        private bool EpubBookClickEvent(GameObject go, Vector2 mousePos)
        {
            if (go == null)
            {
                return false;
            }
            
            // GetComponentInParent searches the clicked object and then its ancestors, so clicks
            // on child visuals still reach their element.
            var element = go.GetComponentInParent<ElementObjectManager.ElementBase>();
            if (element == null)
            {
                return false;
            }

            // A configured eventData string takes precedence; the element's own hit test below
            // runs only when it is empty.
            if (!string.IsNullOrEmpty(element.eventData))
            {
                return BookClickEvent(element.eventData, go);
            }
            
            // 统一点击处理
            EpubFactory.SelectedRectInfo info;
            // Only three rect types are handled. Each one consumes the click only if its event has
            // a subscriber. For ClickUrl, Param must also be a string that IsUrl accepts;
            // otherwise control falls through to return false.
            if (element.OnPointerClick(mousePos, out info))
            {
                if (info.Type == EpubFactory.SelectedRectInfo.SelectedRectType.Play)
                {
                    if (this.clickObjectHandler != null)
                    {
                        this.clickObjectHandler(go);
                        return true;
                    }
                }
                else if (info.Type == EpubFactory.SelectedRectInfo.SelectedRectType.OpenModel)
                {
                    if (this.click3DModelHandle != null)
                    {
                        this.click3DModelHandle(info.Param as string);
                        return true;
                    }
                }
                else if (info.Type == EpubFactory.SelectedRectInfo.SelectedRectType.ClickUrl)
                {
                    if (this.clickUrlHandler != null)
                    {
                        string url = info.Param as string;
                        if (IsUrl(url))
                        {
                            this.clickUrlHandler(url);
                            return true;
                        }
                    }   
                }
            }

            return false;
        }

        /// <summary>
        /// 判断字符串是否为Url
        /// </summary>
        private bool IsUrl(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            // A scheme of http, ftp or https is required, followed by either a dotted host ending
            // in 2 to 6 letters or four dot-separated groups of 1 to 3 digits. An optional port
            // and path may follow. Regex.Match is not anchored, so a string that merely contains
            // such a URL also returns true.
            string regex = @"((http|ftp|https)://)(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[0-9]{1,4})*(/[a-zA-Z0-9\&%_\./-~-]*)?";

            return Regex.Match(str, regex).Success;
        }

        private bool BookClickEvent(string eventData, GameObject go)
        {
            if (string.IsNullOrEmpty(eventData))
            {
                return false;
            }

            if (go == null)
            {
                return false;
            }

            Debug.Log("eventData:" + eventData);

            // This is an exact comparison: "touchable:0" or "touchable:1 " match no prefix below
            // and fall through to return true without raising anything.
            if (string.Equals(eventData, "touchable:1"))
            {
                if (this.clickObjectHandler == null)
                {
                    return false;
                }

                this.clickObjectHandler(go);
            }
            else if (eventData.StartsWith("openvr:"))
            {
                // The argument is trimmed only when passed on, so "openvr: abc " yields "abc"; an
                // empty argument is still delivered.
                string arg = eventData.Substring(7);
                if (this.clickVrHandler == null)
                {
                    return false;
                }

                this.clickVrHandler(arg.Trim());
            }
            else if (eventData.StartsWith(Read_Text))
            {
                string arg = eventData.Substring(Read_Text.Length);
                if (this.clickReadText == null)
                {
                    return false;
                }

                this.clickReadText(arg.Trim());
            }
            else if (eventData.StartsWith("playvideo:"))
            {
                // The empty check runs before trimming, so "playvideo:  " passes it and the
                // handler receives an empty string.
                string arg = eventData.Substring(10);
                if (string.IsNullOrEmpty(arg) || this.clickVideoHandler == null)
                {
                    return false;
                }

                this.clickVideoHandler?.Invoke(arg.Trim());
            }
            else if (eventData.StartsWith("url:"))
            {
                // This branch passes the text on without the IsUrl check that the EPUB ClickUrl
                // path applies.
                string arg = eventData.Substring(4);
                if (string.IsNullOrEmpty(arg) || this.clickUrlHandler == null)
                {
                    return false;
                }

                this.clickUrlHandler?.Invoke(arg.Trim());
            }
            else if (eventData.StartsWith("showguid:"))
            {
                if (this.clickBtnHandler == null)
                {
                    return false;
                }
                
                // The value is either "showguid:id" or "showguid:id,flag", and the flag defaults
                // to true. For example, "showguid:abc,false" raises ("abc", false), while
                // "showguid:a,b,c" splits into three parts and returns false. Convert.ToBoolean
                // accepts only true or false, ignoring case, and throws FormatException on other
                // text.
                bool isCacheable = true;
                string arg = string.Empty;
                string param = eventData.Substring(9);
                if (string.IsNullOrEmpty(param))
                {
                    return false;
                }

                if (param.Contains(","))
                {
                    string[] array = param.Split(',');
                    if (array == null || array.Length != 2)
                    {
                        return false;
                    }

                    arg = array[0];
                    isCacheable = Convert.ToBoolean(array[1]);
                }
                else
                {
                    arg = param;
                }

                this.clickBtnHandler(arg, isCacheable);
            }
            else if (eventData.StartsWith("showimage:"))
            {
                // Unlike most branches, the image argument is passed untrimmed.
                string arg = eventData.Substring(10);
                if (string.IsNullOrEmpty(arg) || this.clickImageBtnHandler == null)
                {
                    return false;
                }

                this.clickImageBtnHandler(arg);
            }
            else if (eventData.StartsWith("courseid:"))
            {
                string arg = eventData.Substring(9);
                if (string.IsNullOrEmpty(arg) || this.clickCourseHandler == null)
                {
                    return false;
                }

                this.clickCourseHandler(arg);
            }
            else if (eventData.StartsWith("goodquestionid:"))
            {
                // 15 is the length of "goodquestionid:". Exactly two comma-separated parts are
                // required, e.g. "goodquestionid:12,34" raises ("12", "34").
                string[] array = eventData.Substring(15).Split(',');
               
                if (array == null || array.Length != 2)
                {
                    return false;
                }

                if (this.cbClickGoodQuestion == null)
                {
                    return false;
                }

                this.cbClickGoodQuestion(array[0], array[1]);
            }
            else if (eventData.StartsWith("forumid:"))
            {
                string arg = eventData.Substring(8);
               
                if (string.IsNullOrEmpty(arg) || this.cbClickForum == null)
                {
                    return false;
                }

                this.cbClickForum(arg);
            }
            else if (eventData.StartsWith("cata_resource_id:") || eventData.StartsWith("cata_resource_id_en:"))
            {
                // Despite its name, this flag becomes true when a matching entry is found, and the
                // error log fires only while it stays false.
                bool noConfigCataResourceId = false;
                // One string may hold several ';'-separated entries, and the language code picks
                // one. For "cata_resource_id:a,b,c,d;cata_resource_id_en:e,f,g,h" under "en-US",
                // the event receives (e, f, g, h). Only the first matching entry is used. An entry
                // without exactly four parts returns false, and a language code other than these
                // two raises nothing yet returns true.
                var ss = eventData.Split(';');
                switch (EBookLanguageManager.GetInstance().GetLanguageByCode())
                {
                    case "zh-CN":
                        for (int i = 0; i < ss.Length; i++)
                        {
                            // This test does not match "cata_resource_id_en:" entries, because
                            // after "cata_resource_id" those continue with '_' rather than ':'.
                            if (ss[i].StartsWith("cata_resource_id:"))
                            {
                                var args = ss[i].Substring(17).Split(',');
                                if (args == null || args.Length != 4)
                                {
                                    return false;
                                }
        
                                noConfigCataResourceId = true;
                                clickCataReourceHandler?.Invoke(args[0], args[1], args[2], args[3]);
                                break;
                            }
                        }

                        if (!noConfigCataResourceId)
                        {
                            Debug.LogError("该按钮没有配置cata_resource_id");
                        }
                        break;
                    case "en-US":
                        for (int i = 0; i < ss.Length; i++)
                        {
                            if (ss[i].StartsWith("cata_resource_id_en:"))
                            {
                                // 20 is the length of "cata_resource_id_en:"; 17 above is the
                                // length of "cata_resource_id:".
                                var args = ss[i].Substring(20).Split(',');
                                if (args == null || args.Length != 4)
                                {
                                    return false;
                                }

                                noConfigCataResourceId = true;
                                clickCataReourceHandler?.Invoke(args[0], args[1], args[2], args[3]);
                                break;
                            }
                        }

                        if (!noConfigCataResourceId)
                        {
                            Debug.LogError("该按钮没有配置cata_resource_id_en");
                        }
                        break;
                }
            }
            else if (eventData.StartsWith("gotopage:"))
            {
                // Cutting through the first colon equals stripping the prefix, because each of
                // these prefixes ends at its first colon; "gotopage:12" yields "12". The value is
                // not trimmed, and the click is consumed even with no subscriber.
                int i = eventData.IndexOf(":", StringComparison.Ordinal);
                string page = eventData.Remove(0, i + 1);
                
                if (this.clickGotoPageHandler != null)
                {
                    this.clickGotoPageHandler(page);
                }
            }
            else if (eventData.StartsWith("lannerex_game_id:"))
            {
                int i = eventData.IndexOf(":", StringComparison.Ordinal);
                string gameId = eventData.Remove(0, i + 1);
                
                if (this.clickLannerexGameHandler != null)
                {
                    this.clickLannerexGameHandler(gameId);
                }
            }
            else if (eventData.StartsWith("lannerex_pc_game_id:"))
            {
                int i = eventData.IndexOf(":", StringComparison.Ordinal);
                string gameId = eventData.Remove(0, i + 1);

                if (this.clickLannerexPcGameHandler != null)
                {
                    this.clickLannerexPcGameHandler(gameId);
                }
            }
            else if (eventData.StartsWith("lanbetec_pc_copymap_id:"))
            {
                int i = eventData.IndexOf(":", StringComparison.Ordinal);
                string pcCopyMapId = eventData.Remove(0, i + 1);

                if (this.clickLanbeTecPcHandler != null)
                {
                    this.clickLanbeTecPcHandler(pcCopyMapId);
                }
            }
            else if (eventData.StartsWith("physicslab_pc:"))
            {
                int i = eventData.IndexOf(":", StringComparison.Ordinal);
                string pcCopyMapId = eventData.Remove(0, i + 1);

                if (this.clickPhysicsLabPcHandler != null)
                {
                    this.clickPhysicsLabPcHandler(pcCopyMapId);
                }
            }
            else if (eventData.StartsWith(Words_Card))
            {
                // The trimmed text is passed on even when it is empty; only a missing subscriber
                // returns false.
                string param = eventData.Substring(Words_Card.Length);
                if (this.clickWordsCard == null)
                {
                    return false;
                }

                this.clickWordsCard(param.Trim());
            }
            else if (eventData.StartsWith("activitycourse_web:"))
            {
                // Only the first colon is cut, so a value that contains colons of its own, such as
                // a URL with a scheme, keeps them intact.
                int i = eventData.IndexOf(":", StringComparison.Ordinal);
                string url = eventData.Remove(0, i + 1);
                
                if (this.clickActivitycourseWeb != null)
                {
                    this.clickActivitycourseWeb(url);
                }
            }

            // Any eventData that reaches here returns true and so blocks page turning, including
            // prefixes with no handler attached (gotopage, lannerex, lanbetec, physicslab,
            // activitycourse) and text that matched no prefix at all.
            return true;
        }

        #region IMouseMsgHandler

        /// <summary>
        /// Press and release are never consumed; only a full click is interpreted.
        /// </summary>
        public bool HandlePointerDown(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            return false;
        }

        public bool HandlePointerUp(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            return false;
        }

        public bool HandlePointerClick(Vector3 mousePosition, MOUSE_BUTTON mouseButton)
        {
            // The object found under the pointer, possibly null, goes straight to OnClickBook,
            // which returns false for null. The Vector3 position converts implicitly to Vector2,
            // dropping z.
            GameObject go = ObsoleteFunc.GetUIGO(mousePosition);
            return this.OnClickBook(go, mousePosition);
        }
        #endregion
    }
}
