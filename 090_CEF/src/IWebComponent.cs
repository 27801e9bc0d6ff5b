/*
 * Declares the public face of one browser view. It covers opening pages and tool pages at a given
 * render size, navigation, cookies, zoom, forwarding of raw window messages, per-frame Render and
 * OnEvent calls, and listeners keyed by message number. WebComponent implements it by checking
 * arguments and passing each call to the IWebContent held in WebContent.
 */
using System;
using UnityEngine;
namespace CEF
{
    public interface IWebComponent
    {
        IWebContent WebContent { get; set; }
        int ViewID { get; }
        int RenderWidth { get; }
        int RenderHeight { get; }
        bool IsFocus { get; }
        bool IsValidTexture { get; }
        Texture MainTexture { get; }
        void SetViewVisible(bool active);
        bool OpenUrl(string url, int width, int height, bool flash, string language);
        bool OpenWordCard(string toolUrl, string resUrl, int width, int height, string language);
        bool GoForward();
        bool GoBack();
        void GetSource();
        void GetText();
        bool OpenReadAound(string tUrl, string rsUrl, int width, int height, string language);
        void ChangeUrl(string url, bool flash);
        void Send(uint message, IntPtr wParam, IntPtr lParam);
        void ResetWordCard();

        void ClearCookies();
        void ClearCookies(string url, string cookies);
        void Zoom(int percentage);
        void Reload();
        void Close();
        void Destroy();
        void ChangeRenderSize(int width, int height);
        void Render();
        void OnEvent();

        /// <summary>
        /// A handler takes either the payload string alone or an int together with the string. Each
        /// overload has a matching RemoveEvent.
        /// </summary>
        void RegisterEvent(int message, Action<string> func);

        void RegisterEvent(int message, Action<int, string> func);

        void RemoveEvent(int message, Action<string> func);

        void RemoveEvent(int message, Action<int, string> func);
    }
}
