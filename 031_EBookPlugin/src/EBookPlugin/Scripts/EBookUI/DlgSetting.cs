/*
 * Runs the settings dialog: a language dropdown, tab toggles that show the language, search and
 * update panels, a Baidu or Wiki search choice, and a switch for checking resource info. Awake
 * builds the map from dropdown index to culture code, reading each code from the Description of a
 * LanguageType. OnEnter binds the controls, selects the current language and sets the toggles from
 * the stored settings. Search and update choices go to EBookSetting as they change and are saved
 * when the dialog is destroyed.
 */
using EBookPlugin.Scripts.Language;
using EBookPlugin.Scripts.Utils;
using NDPluginsKit.UISystem;
using PediaSearch;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EBookPlugin.Scripts.EBookUI
{
    [UIResourceAttribute("EBook/Setting", "DlgSetting")]
    public class DlgSetting : FrameworkBaseDlg
    {
        private string settingConfig = "/PediaSearch/Setting.json";

        private FrameworkUIBind _bind;
        private Dropdown _dropdown;
        private LanguageMap _languageMap;

        /// <summary>
        /// The keys are the enum values 0–2 and double as dropdown indexes, so the dropdown options
        /// have to follow the same order.
        /// </summary>
        private void Awake()
        {
            _languageMap = new LanguageMap();
            _languageMap.Add((int)LanguageType.ChineseSimplified, GetEnumDescription(LanguageType.ChineseSimplified));
            _languageMap.Add((int)LanguageType.ChineseTraditional, GetEnumDescription(LanguageType.ChineseTraditional));
            _languageMap.Add((int)LanguageType.EnglishUnitedStates, GetEnumDescription(LanguageType.EnglishUnitedStates));
        }  

        public override void OnEnter()
        {
            base.OnEnter();
            _bind = new FrameworkUIBind(this.transform);
            _dropdown = AddDropdownListener("LanguageChooseDropDown", OnValueChanged);
            AddButtonListener("CloseBtn", OnClickExit);

            // Dropdown_settings goes on the parent of the item text and is added only if it is not
            // already there, so repeated OnEnter calls don't stack copies.
            var go = _dropdown.itemText.gameObject.transform.parent.gameObject;
            if (go.GetComponent<Dropdown_settings>() == null)
            {
                go.AddComponent<Dropdown_settings>();
            }

            // Picks the index whose code equals the current language code. If none matches,
            // FirstOrDefault yields a default pair with key 0, which selects Simplified Chinese.
            // The listener is already attached, so a changed value here also runs OnValueChanged.
            _dropdown.value = _languageMap.FirstOrDefault(item 
                => string.Compare(item.Value, EBookLanguageManager.GetInstance().GetLanguageByCode()) == 0).Key;

            languageSetPanel = _bind.GetGameObject("LanguageSetting");
            searchSetPanel = _bind.GetGameObject("SearchSetting");
            updateSetPanel = _bind.GetGameObject("UpdateSetting");
            AddToggleListener("LanguageSetToggle", OnClickLanguageSet);
            AddToggleListener("SearchToggle", OnClickSearchSet);
            AddToggleListener("BaiduToggle", OnClickBaiduSearch);
            AddToggleListener("WikiToggle", OnClickWikiSearch);
            AddToggleListener("UpdateToggle", OnClickUpdateSet);
            AddToggleListener("OpenToggle", OnClickResInfoUpdateSet);
            // Setting Toggle.isOn fires onValueChanged when the state changes, so the toggles set
            // here run their handlers, which write the same values back.
            SetSearchTogleStatu();
            SetUpdateTogleStatus();
        }

        #region UI && Funcs
        private Dropdown AddDropdownListener(string componentName, UnityEngine.Events.UnityAction<int> action)
        {
            if (this._bind == null)
            {
                return null;
            }
            var dropdown = this._bind.GetComponent<Dropdown>(componentName);
            if (dropdown)
            {
                dropdown.onValueChanged.AddListener(action);
            }
            return dropdown;
        }

        private Button AddButtonListener(string componentName, UnityEngine.Events.UnityAction action)
        {
            if (this._bind == null)
            {
                return null;
            }
            Button btn = this._bind.GetComponent<Button>(componentName);
            if (btn)
            {
                btn.onClick.AddListener(action);
            }
            return btn;
        }

        private Toggle AddToggleListener(string componentName, UnityEngine.Events.UnityAction<bool> action)
        {
            if (this._bind == null)
            {
                return null;
            }
            Toggle btn = this._bind.GetComponent<Toggle>(componentName);
            if (btn)
            {
                btn.onValueChanged.AddListener(action);
            }
            return btn;
        }

        private void OnClickExit()
        {
            FrameworkUIManager.GetInstance().CloseWnd<DlgSetting>();
        }

        private class LanguageMap : Dictionary<int, string>
        {
        }

        private enum LanguageType
        {
            [Description("zh-CN")]
            ChineseSimplified = 0,
            [Description("zh-HK")]
            ChineseTraditional = 1,
            [Description("en-US")]
            EnglishUnitedStates = 2
        }
        #endregion

        private GameObject languageSetPanel;
        private GameObject searchSetPanel;
        private GameObject updateSetPanel;

        /// <summary>
        /// Each tab toggle only shows or hides its own panel.
        /// </summary>
        private void OnClickLanguageSet(bool isOn)
        {
            languageSetPanel.SetActive(isOn);
        }

        private void OnClickSearchSet(bool isOn)
        {
            searchSetPanel.SetActive(isOn);
        }

        private void OnClickUpdateSet(bool isOn)
        {
            updateSetPanel.SetActive(isOn);
        }

        private void OnClickResInfoUpdateSet(bool isOn)
        {
            EBookSetting.GetInstance().IsNeedCheckResInfo = isOn;
        }

        /// <summary>
        /// Only the toggle being switched on acts and the one switched off is ignored, so the last
        /// one turned on decides; the enum name is what gets stored.
        /// </summary>
        private void OnClickBaiduSearch(bool isOn)
        {
            if (isOn)
            {
                PediaSearchManager.SearchType = SearchType.Baidu;
                EBookSetting.GetInstance().SearchType = PediaSearchManager.SearchType.ToString();
            }
        }

        private void OnClickWikiSearch(bool isOn)
        {
            if (isOn)
            {
                PediaSearchManager.SearchType = SearchType.Wiki;
                EBookSetting.GetInstance().SearchType = PediaSearchManager.SearchType.ToString();
            }
        }

        private void SetSearchTogleStatu()
        {
            // Called before PediaSearchManager.SearchType is read, so the toggles show the type as
            // it stands after this call.
            DlgWindowMgr.GetInstance().SetSearchType();
            var wikiToggle = _bind.GetComponent<Toggle>("WikiToggle");
            var bdToggle = _bind.GetComponent<Toggle>("BaiduToggle");
            if (wikiToggle == null || bdToggle == null)
            {
                return;
            }

            // Any type other than Wiki shows Baidu as selected.
            if (PediaSearchManager.SearchType == SearchType.Wiki)
            {
                wikiToggle.isOn = true;
                bdToggle.isOn = false;
            }
            else
            {
                wikiToggle.isOn = false;
                bdToggle.isOn = true;
            }
        }

        private void SetUpdateTogleStatus()
        {
            var openToggle = _bind.GetComponent<Toggle>("OpenToggle");
            if (openToggle == null)
            {
                return;
            }

            openToggle.isOn = EBookSetting.GetInstance().IsNeedCheckResInfo;
        }

        /// <summary>
        /// Only indexes 0–2 change the language, e.g. index 1 sets "zh-HK"; any other index is
        /// ignored.
        /// </summary>
        private void OnValueChanged(int value)
        {
            switch (value)
            {
                case (int)LanguageType.ChineseSimplified:
                case (int)LanguageType.ChineseTraditional:
                case (int)LanguageType.EnglishUnitedStates:
                    EBookLanguageManager.GetInstance().SetLanguageByCode(_languageMap[value]);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads the DescriptionAttribute by reflection and falls back to the enum name when the
        /// attribute is absent, e.g. EnglishUnitedStates yields "en-US".
        /// </summary>
        private string GetEnumDescription(Enum enumValue)
        {
            string str = enumValue.ToString();
            var fi = enumValue.GetType().GetField(str);
            object[] arr = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (arr == null || arr.Length == 0)
            {
                return str;
            }
            DescriptionAttribute attr = arr[0] as DescriptionAttribute;
            return attr.Description;
        }

        /// <summary>
        /// Settings changed while the dialog was open are saved once, when its object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            EBookSetting.GetInstance().SaveChanged();
        }
    }
}
