/*
 * Declares the content side that WebComponent forwards its calls to. It holds the view ID, render
 * size, texture and focus state. Beyond the wrapper's members it adds Release, a content type, a
 * loaded flag and a test of whether the mouse is over the content.
 */
using System;
using UnityEngine;
namespace CEF
{
    public interface IWebContent
    {
        int ViewID { get; }
        bool IsFocus { get; }
        int Width { get; }
        int Height { get; }
        Texture MainTexture { get; }
        ContentType ContentType { get; }
        bool OpenUrl(string url, int width, int height, bool flash, string language);
        bool OpenWordCard(string toolUrl, string resUrl, int width, int height, string language);
        bool OpenReadAound(string toolUrl, string resUrl, int width, int height, string language);
        void Send(uint message, IntPtr wParam, IntPtr lParam);
        void SetViewVisible(bool active);
        void ChangeUrl(string url, bool flash);
        void Reload();
        void ResetWordCard();
        void ClearCookies();
        void ClearCookies(string url, string cookies);
        void Zoom(int percentage);
        void ChangeRenderSize(int width, int height);
        bool IsValidTexture { get; }
        bool GoForward();
        bool GoBack();
        void GetText();
        void GetSource();
        void Render();
        void OnEvent();
        /// <summary>
        /// WebComponent.Close calls this with true.
        /// </summary>
        void Release(bool releaseCore);
        void Destroy();
        bool IsMousePositionInRectangle();
        bool IsLoaded { get; }
    }
}
