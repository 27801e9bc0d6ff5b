/*
 * Data shapes for a language list: each LanguageArea pairs an area type with its language items.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace LoginModule
{
    internal class LanguageType
    {
        [SerializeField]
        public List<LanguageArea> LangueArea = new List<LanguageArea>();
    }

    [Serializable]
    internal class LanguageArea
    {
        [SerializeField]
        public string AreaType;

        [SerializeField]
        public List<string> LanguageItems;

    }
}
