/*
 * Holds one display text in Chinese and in English; LanguageConfigMgr fills one of these from each
 * JSON entry.
 */
using System;

namespace PlayerShellPlugin.Common
{
    [Serializable]
    public class LanguageConfig
    {
        public string Chinese;
        public string English;
    }
}
