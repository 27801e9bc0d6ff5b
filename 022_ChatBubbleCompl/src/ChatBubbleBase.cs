/*
 * Abstract contract every bubble kind implements: parse JSON into Setting, build the UI under a
 * parent, apply settings, position, show or hide, and display content.
 */
using System;
using UnityEngine;

namespace ChatBubbleCompl
{
    public abstract class ChatBubbleBase
    {
        protected ChatBubbleSettingBase Setting { get; set; }

        public abstract void ParseSetting(string settingJson, Action<string> errorCallback);
        public abstract void Create(Transform parent, Action callback = null, Action<string> error = null);
        public abstract void SetPosition(Vector2 headPoint, Vector2 size);
        public abstract void ApplySetting(Action callback);
        public abstract void SetActive(bool bactive);
        public abstract void ShowContent(string content);
        public abstract bool IsActive();
    }
}
