/*
 * Abstract base for a Unity component that drives one pooled web view. It takes the view from
 * ViewCache and loads either a plain URL or a word card built from a tool URL and a resource URL.
 * It forwards Unity mouse and keyboard input to the native plugin as Windows-style messages.
 * OnEvent is the per-frame entry point: it refreshes the flag bitmask, then routes presses,
 * releases and moves through abstract hooks that subclasses implement. It sends wheel input only
 * while the pointer is inside the content, and posts typed characters while focused. Subclasses
 * supply rendering, the hit test and the texture, and Release hands the view back to the cache.
 */
namespace CEF
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	internal abstract class SymeVanContent : MonoBehaviour, IWebContent
	{
        /// <summary>
        /// Windows message identifiers passed through SendMessageToPlugin; the two focus messages
        /// are sent with both parameters zero.
        /// </summary>
        private const UInt32 WM_SETFOCUS = 0x0007;
        private const UInt32 WM_KILLFOCUS = 0x0008;

        private const UInt32 WM_MOUSEMOVE = 0x0200;
        private const UInt32 WM_LBUTTONDOWN = 0x0201;
        private const UInt32 WM_LBUTTONUP = 0x0202;
        private const UInt32 WM_RBUTTONDOWN = 0x0204;
        private const UInt32 WM_RBUTTONUP = 0x0205;
        private const UInt32 WM_MBUTTONDOWN = 0x0207;
        private const UInt32 WM_MBUTTONUP = 0x0208;
        private const UInt32 WM_MOUSEWHEEL = 0x020A;
        private const UInt32 WM_MOUSELEAVE = 0x02A3;


        /// <summary>
        /// Modifier and button flags packed into the low word of wParam for mouse messages; mkState
        /// holds their current combination.
        /// </summary>
        private const UInt32 MK_LBUTTON = 0x0001;
        private const UInt32 MK_RBUTTON = 0x0002;
        private const UInt32 MK_SHIFT = 0x0004;
        private const UInt32 MK_CONTROL = 0x0008;
        private const UInt32 MK_MBUTTON = 0x0010;
        protected UInt32 mkState = 0;

        /// <summary>
        /// Taken lazily from ViewCache on the first open. It is null before that and after Release,
        /// and then the guarded operations return early.
        /// </summary>
        protected WebView webView = null;

        protected bool bMouseDownValid = false;
        /// <summary>
        /// Set when a press lands inside the content and cleared on the next release, so
        /// OnMouseKeyUp runs only for presses that started inside.
        /// </summary>
        protected bool bActiveInput = false;
        /// <summary>
        /// Set by a press inside and cleared by a release outside; it gates keyboard forwarding in
        /// OnKeyInputEvent.
        /// </summary>
        protected bool _bFocus = false;
        /// <summary>
        /// Set by a left release inside the content and cleared together with focus on a release
        /// outside.
        /// </summary>
        protected bool bScrollActive = false;

        /// <summary>
        /// Stays None until OpenUrl sets CustomUrl or a successful OpenWordCard sets WordCard;
        /// Reload uses it to choose the load call and which URLs to check.
        /// </summary>
        private ContentType _contentType = ContentType.None;

        #region  Public properties
        public ContentType ContentType
        {
            get { return this._contentType; }
        }


        /// <summary>
        /// Reports zero when no view is held, which Reload's guard rejects.
        /// </summary>
        public int Width
        {
            get { return webView != null ? webView.Width : 0; }
        }

        public int Height
        {
            get { return webView != null ? webView.Height : 0; }
        }
        public int ViewID { get { return webView != null ? webView.ViewId : 0; } }
        public bool isFocus { get { return _bFocus; } }

        public bool IsLoaded { get { return webView != null && webView.IsLoaded; } }

        protected virtual void ViewClear() { }
        #endregion
        #region Public interface

        public abstract void Render();

        public virtual bool IsValidTexture { get { return false; } }

        public virtual Texture MainTexture { get; }

        public bool IsFocus { get { return _bFocus; } }

        #region event invoke
        /// <summary>
        /// Subclass hooks called from OnMouseKeyEvents: the down hook on a press inside, the up
        /// hook on the release that ends such a press, and the moving hook on every frame without a
        /// button transition. The wheel hook is called from OnEvent only while the pointer is
        /// inside.
        /// </summary>
        protected abstract void OnMouseKeyDown();
        protected abstract void OnMouseKeyUp();
        protected abstract void OnMouseKeyMoving();
        protected abstract void OnMouseWheelEvents();


        /// <summary>
        /// Called just before a word card load; OpenWordCard passes the view's IsLoadWordcardFist
        /// and Reload passes true.
        /// </summary>
        protected virtual void OnWordcardLoadReady(bool set) { }
        #endregion
        #region Operations for UrlView or WordCard
        public bool OpenUrl(string url, int browserWidth, int browserHeight, bool flash, string language)
        {
            // The type is marked CustomUrl before the attempt, so it changes even when the open
            // returns false.
            this._contentType = ContentType.CustomUrl;
            return InternalOpenUrl(url, browserWidth, browserHeight, flash, language);
        }
        private bool InternalOpenUrl(string url, int browserWidth, int browserHeight, bool flash, string language)
        {
            // URLs are recorded before any check, so Reload later targets this address; the word
            // card URL fields are blanked.
            SetUrls(url, string.Empty, string.Empty);
            if (webView == null)
            {
                // A view that is already held is reused; only the first open after construction or
                // Release pulls one from the cache.
                webView = ViewCache.Get();
            }
            if (webView == null)
            {
                Debug.LogError("SymeVanContent webView is null!");
                return false;
            }
            
            // An empty URL fails after a view has been acquired, so that view stays held until
            // Release.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            // The view's GameObject is activated before loading, since SetViewVisible(false) may
            // have left it inactive.
            webView.gameObject.SetActive(true);
            webView.LoadUrl(url, browserWidth, browserHeight, flash, language);
            return true;
        }

        public bool OpenWordCard(string tUrl, string rsUrl, int browserWidth, int browserHeight, string language)
        {
            // SetUrls takes resource before tool, so tUrl is stored as toolUrl and rsUrl as
            // resUrl; LoadWordCard below reads those fields.
            SetUrls(string.Empty, rsUrl, tUrl);
            if (webView == null)
            {
                webView = ViewCache.Get();
            }
            if (webView == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(tUrl) || string.IsNullOrEmpty(rsUrl))
            {
                return false;
            }

            // The raycast filter is added once; IsMouseInputActiveInWebComponent then defers to it
            // for this component.
            if(gameObject.GetComponent<RawImageRaycastFilter>() == null)
            {
                gameObject.AddComponent<RawImageRaycastFilter>();
            }
            // The type is set only after all checks pass, so a failed call keeps the previous
            // type.
            _contentType = ContentType.WordCard;
            webView.gameObject.SetActive(true);
            
            OnWordcardLoadReady(webView.IsLoadWordcardFist);

            webView.LoadWordCard(toolUrl, resUrl, browserWidth, browserHeight, false, "en-US");
            return true;
        }

        /// <summary>
        /// Resets the held view's word card state before reopening; with no view held the reset
        /// does nothing, and this acts like OpenWordCard.
        /// </summary>
        public bool OpenReadAound(string tUrl, string rsUrl, int browserWidth, int browserHeight, string language)
        {
            // research cache flag.
            ResetWordCard();
            return OpenWordCard(tUrl, rsUrl, browserWidth, browserHeight, language);
        }

        public bool GoForward()
        {
            return webView.GoForward();               
        }

        public bool GoBack()
        {
            return webView.GoBack();               
        }

        public void GetSource()
        {
            webView.GetSource();
        }

        public void GetText()
        {
            webView.GetText();
        }

        /// <summary>
        /// Reloads whatever the last open recorded, at the view's current size and language. It
        /// logs and returns when no view is held or the view's size is not positive. It also stops
        /// when the URLs the current ContentType needs are empty: the tool and resource URLs for
        /// WordCard, and the web URL for any other type, None included.
        /// </summary>
        public void Reload()
        {
            if (webView == null || webView.Width <= 0 || webView.Height <= 0)
            {
                int width = webView == null ? 0 : webView.Width;
                int height = webView == null ? 0 : webView.Height;
                Debug.LogError("RefreshWordCard Args Error, webView == null ? : " + (webView == null) + 
                    ", width: " + width + ", height: " + height);
                return;
            }
            if ((this.ContentType == ContentType.WordCard && (string.IsNullOrEmpty(toolUrl) || string.IsNullOrEmpty(resUrl)))
                || (this.ContentType != ContentType.WordCard && string.IsNullOrEmpty(webUrl)))
            {
                Debug.LogError("RefreshWordCard Args Error, wbType: " + this.ContentType + 
                    "toolUrl: " + toolUrl + ", resUrl: " + resUrl + ", webUrl: " + webUrl);
                return;
            }
            // Width reads webView.Width, which the guard ensured is positive, so these resolve to
            // the view's current size.
            int newWidth = Width == 0 ? webView.Width : Width;
            int newHeight = Height == 0 ? webView.Height : Height;
            webView.gameObject.SetActive(true);
            if (this.ContentType == ContentType.WordCard)
            {
                OnWordcardLoadReady(true);
                webView.LoadWordCard(toolUrl, resUrl, newWidth, newHeight, true, webView.Language);
            }
            else
            {
                webView.LoadUrl(webUrl, newWidth, newHeight, webView.IsFlash, webView.Language);
            }
        }
        public void ResetWordCard()
        {
            if (webView != null)
                webView.ResetWordCard();
        }
        public void ClearCookies() {
            if (webView == null) {
                return;
            }
            webView.ClearCookies();
        }
        public void ClearCookies(string url, string cookies) {
            if (webView == null) {
                return;
            }
            webView.ClearCookies(url, cookies);
        }


        public void Zoom(int percentage) {
            if (webView == null) {
                return;
            }
            webView.Zoom(percentage);
        }

        /// <summary>
        /// Goes through the view's own Send, whereas SendMessageToPlugin routes through
        /// WelneVia.RenderWindowProc by view id.
        /// </summary>
        public void Send(UInt32 nMessage, IntPtr wParam, IntPtr lParam) {
            if (webView == null) {
                return;
            }
            webView.Send(nMessage, wParam, lParam);
        }
        #endregion


        /// <summary>
        /// All three URL fields are overwritten together, so opening one kind of content blanks the
        /// other kind's URLs.
        /// </summary>
        private void SetUrls(string url, string resUrl, string toolUrl)
        {
            webUrl = url;
            this.resUrl = resUrl;
            this.toolUrl = toolUrl;
        }

        /// <summary>
        /// call this function in update.
        /// </summary>
        /// 
        public virtual void OnEvent()
        {
            // Input is dropped until the view has finished loading.
            if (webView == null || !webView.IsLoaded)
            {
                return;
            }
            // mkState is refreshed first, so the messages sent by the handlers carry this frame's
            // modifier and button flags.
            SetMkState();
            OnMouseKeyEvents();

            if (IsMousePositionInRectangle())
            {
                OnMouseWheelEvents();
            }
            OnKeyInputEvent();
        }

        public void ChangeUrl(string url, bool flash)
        {
            if (webView == null)
            {
                return;
            }
            this.webView.ChangeUrl(url, flash);
        }

        public void ChangeRenderSize(int width, int height)
        {
            if (webView == null)
            {
                return;
            }
            this.webView.ChangeRendeSize(width, height);
        }

        /// <summary>
        /// Returns the view to the cache by its id, passing releasecore through. webView is nulled
        /// before ViewClear runs, so the subclass hook sees the released state, and the next open
        /// pulls a fresh view.
        /// </summary>
        public virtual void Release(bool releasecore)
        {
            if (webView == null)
            {
                return;
            }
            ViewCache.Release(webView.ViewId, releasecore);
            webView = null;
            ViewClear();
        }
        public void SetViewVisible(bool active)
        {
            if (this.webView == null)
            {
                return;
            }

            this.webView.gameObject.SetActive(active);
        }

        public bool IsReleasedView()
        {
            return this.webView == null;
        }

        public virtual Vector2 GetComponentSize()
        {
            return Vector2.zero;
        }

        /// <summary>
        /// The default hit test reports outside. Without an override, no press gains focus, no
        /// wheel input is sent, and every release sends WM_KILLFOCUS.
        /// </summary>
        public virtual bool IsMousePositionInRectangle()
        {
            return false;
        }
        #endregion

        #region AboutMouseAndKeyEvent
        /// <summary>
        /// Packs two values the way Windows mouse messages expect, with low in the bottom 16 bits
        /// and high shifted into the bits above. Example: x 100 and y 20 give 100 | (20 &lt;&lt;
        /// 16) = 1310820.
        /// </summary>
        protected IntPtr MakeParam(int low, int high)
        {
            return new IntPtr(LOWORD(low) | HIWORD(high));
        }
        protected int LOWORD(int value)
        {
            return value & 0xffff;
        }

        protected int HIWORD(int value)
        {
            // Shifts without masking, so every bit of value moves up by 16.
            return value << 16;
        }
        /// <summary>
        /// Tricky method.
        /// </summary>
        /// <param name="x"> coordinate </param>
        /// <param name="y"> coordinate </param>
        /// <param name="btnType"> mouse button type </param>
        /// <param name="mouseUp"> in mouse down btnType value must be none.
        ///                        in mouse up some value exist, like middle， left, right.
        ///                        @btnType only brings with (Middle，left，right) **/
        protected void SendMouseKeyEvent(int x, int y, Mouse_Button btnType, bool mouseUp, int clickCount) {
            // wParam carries the current mkState flags in its low word, and lParam carries the
            // coordinates.
            IntPtr wParam = MakeParam((int)mkState, 0);
            IntPtr lParam = MakeParam(x, y);
            // Middle and Left map to their own messages; any other value, Right or None, maps to
            // the right-button message.
            uint umsg = mouseUp ? (uint)(btnType == Mouse_Button.Middle ? WM_MBUTTONUP : (btnType == Mouse_Button.Left ? WM_LBUTTONUP : WM_RBUTTONUP))
                                : (uint)(btnType == Mouse_Button.Middle ? WM_MBUTTONDOWN : (btnType == Mouse_Button.Left ? WM_LBUTTONDOWN : WM_RBUTTONDOWN));
            this.SendMessageToPlugin(umsg, wParam, lParam);

        }
        
        protected void SendMouseMoveEvent(int x, int y) {
            IntPtr wParam = MakeParam((int)mkState, 0);
            IntPtr lParam = MakeParam(x, y);
            this.SendMessageToPlugin(SymeVanContent.WM_MOUSEMOVE, wParam, lParam);
        }

        /// <summary>
        /// mouse wheel----use to slide screen.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        protected void SendMouseWheelEvent(int x, int y, Vector2 delta) {
            // The wheel delta goes in the high word of wParam, beside the flags, after truncation
            // to int. Example: delta.y 120 with Ctrl held gives 8 | (120 << 16) = 7864328.
            IntPtr wParam = MakeParam((int)mkState, (int)delta.y);
            IntPtr lParam = MakeParam(x, y);
            this.SendMessageToPlugin(SymeVanContent.WM_MOUSEWHEEL, wParam, lParam);
        }


        protected bool SendMessageToPlugin(uint nMessage, IntPtr wParam, IntPtr lParam)
        {
            // Uses the held view's id, so a view must be held; the result is whatever the plugin's
            // window procedure returns.
            return WelneVia.RenderWindowProc(webView.ViewId, nMessage, wParam, lParam);
        }

        private void OnKeyInputEvent()
        {
            if(!_bFocus)
            {
                return;
            }
            // Nothing is sent while an IME composition string is pending, so partial input is not
            // forwarded, or when nothing was typed this frame.
            if(!String.IsNullOrEmpty(Input.compositionString) || String.IsNullOrEmpty(Input.inputString))
            {
                return;
            }
            var s = Input.inputString;
            // Each character typed this frame is posted separately to the view's window handle, in
            // order.
            for(int c = 0; c < s.Length; ++c)
            {
                var buf = s[c];
                QuariVikLib.Instance.PostChar(webView.Hwnd, buf);
            }
        }

        protected void SetMkState()
        {
            // Set Mouse and Key State to Current State.
            if (!Input.anyKey)
            {
                mkState = 0;
            }
            if (Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
            {
                mkState |= MK_CONTROL;
            }
            else if (Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl))
            {
                mkState &= ~MK_CONTROL;
            }
            if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
            {
                mkState |= MK_SHIFT;
            }
            else if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
            {
                mkState &= ~MK_SHIFT;
            }
            // The mouse checks form one else-if chain, so only one mouse button transition is
            // recorded per frame, while Control and Shift are checked independently. Example: Ctrl
            // pressed earlier and the left button pressed now give MK_CONTROL | MK_LBUTTON =
            // 0x0009.
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                mkState |= MK_LBUTTON;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse0))
            {
                mkState &= ~MK_LBUTTON;
            }
            else if (Input.GetKeyDown(KeyCode.Mouse1))
            {
                mkState |= MK_RBUTTON;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse1))
            {
                mkState &= ~MK_RBUTTON;
            }
            else if (Input.GetKeyDown(KeyCode.Mouse2))
            {
                mkState |= MK_MBUTTON;
            }
            else if (Input.GetKeyUp(KeyCode.Mouse2))
            {
                mkState &= ~MK_MBUTTON;
            }

        }

        /// <summary>
        /// Call this function in on event
        /// </summary>
        /// <returns></returns>
        protected Mouse_Button GetMouseButton()
        {
            // When several buttons change in the same frame, Left takes priority, then Right, then
            // Middle; None means no button went down or up this frame.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
            {
                return Mouse_Button.Left;
            }
            else if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonUp(1))
            {
                return Mouse_Button.Right;
            }
            else if (Input.GetMouseButtonDown(2) || Input.GetMouseButtonUp(2))
            {
                return Mouse_Button.Middle;
            }
            return Mouse_Button.None;
        }
        protected int wheelScaletor = 50;
        protected Vector3 lastMousePosition = Vector3.zero;
        protected string webUrl = string.Empty;
        protected string toolUrl = string.Empty;
        protected string resUrl = string.Empty;

        private void OnMouseKeyEvents()
        {
            // A press outside the content changes nothing here, so focus persists until the next
            // release outside.
            if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
            {
                if (IsMousePositionInRectangle())
                {
                    _bFocus = true;
                    bActiveInput = true;
                    // The focus message is sent before the down hook, so the view already has
                    // focus when the press arrives.
                    SendMessageToPlugin(WM_SETFOCUS, IntPtr.Zero, IntPtr.Zero);
                    OnMouseKeyDown();
                }
            }
            else if(Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
            {
                if (bActiveInput)
                {
                    OnMouseKeyUp();
                }
                // Cleared on every release, whether or not the press began inside.
                bActiveInput = false;
                // Focus Logic
                if (!IsMousePositionInRectangle())
                {
                    _bFocus = false;
                    bScrollActive = false;
                    SendMessageToPlugin(WM_KILLFOCUS, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {
                    // Active Focus Logic.
                    if(Input.GetMouseButtonUp(0))
                    {
                        bScrollActive = true;
                    }
                }
            }
            else
            {
                // Runs on every frame without a press or release, whether or not a button is held,
                // so drags also arrive through this hook.
                OnMouseKeyMoving();
            }
        }
        #endregion

        public void Destroy()
        {
            // Removes only this component, immediately; the GameObject stays.
            DestroyImmediate(this);
        }
    }
}
