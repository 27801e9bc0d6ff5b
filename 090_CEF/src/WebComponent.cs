/*
 * Wraps one IWebContent behind the public IWebComponent and checks arguments before passing each
 * call on. Commands that change the view throw ArgumentNullException or ArgumentException on an
 * empty URL, a missing WebContent or a non-positive size. Read-only properties and the per-frame
 * Render, OnEvent and SetViewVisible return defaults or do nothing when WebContent is null. Event
 * handlers are not kept here but go to the shared Event.System, keyed by message number.
 */
using System;
using UnityEngine;
namespace CEF
{
    public class WebComponent : IWebComponent
    {
        /// <summary>
        /// Settable, so the content can be swapped or cleared after construction; every call reads
        /// the current value.
        /// </summary>
        public IWebContent WebContent { get; set; }
        public int ViewID
        {
            get
            {
                // Returns 0 instead of throwing when no content is attached.
                if (WebContent == null)
                    return 0;
                return WebContent.ViewID;
            }
        }
        public WebComponent(IWebContent content)
        {
            WebContent = content;
        }
        public bool OpenUrl(string url, int width, int height, bool flash, string language)
        {
            // This check covers WebContent as well, so a null content throws ArgumentNullException
            // before the call is made.
            CheckCustomUrlArgumentsAreValid(url, width, height);
            return WebContent.OpenUrl(url, width, height, flash, language);
        }
        public bool OpenWordCard(string toolUrl, string resUrl, int width, int height, string language)
        {
            // Checks run in the order tool URL, resource URL, content, size, so when several
            // arguments are bad, the first in that order decides which exception is thrown.
            CheckUrlArgumenuIsValid(toolUrl);
            CheckCustomUrlArgumentsAreValid(resUrl, width, height);
            return WebContent.OpenWordCard(toolUrl, resUrl, width, height, language);
        }
        public bool GoForward()
        {
            // There is no WebContent check here, so a null content surfaces as
            // NullReferenceException; the same holds for GoBack, GetText and GetSource.
            return WebContent.GoForward();
        }
        public bool GoBack()
        {
            return WebContent.GoBack();
        }
        public void GetText()
        {
            WebContent.GetText();
        }
        public void GetSource()
        {
            WebContent.GetSource();
        }
        public bool OpenReadAound(string toolUrl, string resUrl, int width, int height, string language)
        {
            CheckUrlArgumenuIsValid(toolUrl);
            CheckCustomUrlArgumentsAreValid(resUrl, width, height);
            return WebContent.OpenReadAound(toolUrl, resUrl, width, height, language);
        }
        public void Send(uint message, IntPtr wParam, IntPtr lParam)
        {
            CheckWebContentArgumentIsValid();
            WebContent.Send(message, wParam, lParam);
        }
        public void ResetWordCard()
        {
            CheckWebContentArgumentIsValid();
            WebContent.ResetWordCard();
        }
        public void ClearCookies()
        {
            CheckWebContentArgumentIsValid();
            WebContent.ClearCookies();
        }
        public void ClearCookies(string url, string cookies)
        {
            CheckWebContentArgumentIsValid();
            WebContent.ClearCookies(url, cookies);
        }
        public void Zoom(int percentage)
        {
            CheckWebContentArgumentIsValid();
            WebContent.Zoom(percentage);
        }
        public void Reload()
        {
            CheckWebContentArgumentIsValid();
            WebContent.Reload();
        }
        /// <summary>
        /// Releases with true as the releaseCore argument and leaves WebContent assigned.
        /// </summary>
        public void Close()
        {
            CheckWebContentArgumentIsValid();
            WebContent.Release(true);
        }
        public void ChangeRenderSize(int width, int height)
        {
            CheckWebContentArgumentIsValid();
            CheckWidthOrHeightArgumentsAreValid(width, height);
            WebContent.ChangeRenderSize(width, height);
        }
        public bool IsValidTexture
        {
            get { return WebContent != null && WebContent.IsValidTexture; }
        }
        public bool IsFocus
        {
            get
            {
                return WebContent != null && WebContent.IsFocus;
            }
        }
        public Texture MainTexture
        {
            get
            {
                if (WebContent == null)
                    return null;
                else
                    return WebContent.MainTexture;
            }
        }
        public int RenderWidth
        {
            get
            {
                if (WebContent != null)
                    return WebContent.Width;
                else
                    return 0;
            }
        }
        public int RenderHeight
        {
            get
            {
                if (WebContent != null)
                    return WebContent.Height;
                else
                    return 0;
            }
        }
        public void Render()
        {
            if (WebContent == null)
                return;
            WebContent.Render();
        }
        public void OnEvent()
        {
            if (WebContent == null)
                return;
            WebContent.OnEvent();
        }
        private void CheckUrlArgumenuIsValid(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
        }
        /// <summary>
        /// Shared by the open methods: the URL is checked first, then the content, then the size.
        /// </summary>
        private void CheckCustomUrlArgumentsAreValid(string url, int width, int height)
        {
            CheckUrlArgumenuIsValid(url);
            CheckWebContentArgumentIsValid();
            CheckWidthOrHeightArgumentsAreValid(width, height);
        }
        private void CheckWidthOrHeightArgumentsAreValid(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                // Width is tested first, so (0, -5) reports the width message.
                throw new ArgumentException(width <= 0 ? "width must be more than zero" : "height must be more than zero.");
            }
        }
        private void CheckWebContentArgumentIsValid()
        {
            if (WebContent == null)
            {
                throw new ArgumentNullException("WebContent");
            }
        }
        public void RegisterEvent(int message, Action<string> func)
        {
            // When Event.System.HasRegistered reports this message and delegate pair, nothing is
            // added.
            if (Event.System.HasRegistered(message, func))
                return;
            Event.System.AddListener<string>(message, func);
        }
        public void RegisterEvent(int message, Action<int, string> func)
        {
            if (Event.System.HasRegistered(message, func))
                return;
            Event.System.AddListener<int, string>(message, func);
        }
        public void RemoveEvent(int message, Action<string> func)
        {
            Event.System.RemoveListener(message, func);
        }
        public void RemoveEvent(int message, Action<int, string> func)
        {
            Event.System.RemoveListener(message, func);
        }
        public void ChangeUrl(string url, bool flash)
        {
            CheckUrlArgumenuIsValid(url);
            CheckWebContentArgumentIsValid();
            // The URL is checked before the content, so an empty URL throws even when WebContent
            // is null.
            WebContent.ChangeUrl(url, flash);
        }
        public void Destroy()
        {
            // Close runs first and throws ArgumentNullException when WebContent is null. Otherwise
            // the content is released with releaseCore true before it is destroyed.
            Close();
            WebContent.Destroy();
        }
        public void SetViewVisible(bool visible)
        {
            if (WebContent == null)
                return;
            WebContent.SetViewVisible(visible);
        }
    }
}
