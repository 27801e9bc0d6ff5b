/*
 * Loads the standard built-in UI sprites from the asset database and registers each one with the
 * Resources base under a string key such as "sprite_standard", so controls can look them up by
 * name. The sprites are held in static fields shared by all instances. The database is obtained
 * through NAssetDependencyInjection during construction.
 */
using NAssetsDatabase.Common;
using NAssetsDatabase.Utilitys;
using MeldeLor.UI;
using UnityEngine;

namespace UIEditor.NAssets
{
    [Autofac.Register(Singleton = true)]
    class NAssetStandardResources : MeldeLor.UI.Resources
    {
        public NAssetStandardResources()
            : base()
        {
            // _database is readonly and has no initializer, so it is null here on every
            // construction, and the sprites are fetched again each time an instance is built.
            if(_database == null)
            {
                _database = NAssetDependencyInjection.Resove<IAssetDatabase>();

                standard = _database.GetBuiltinResource<Sprite>(NStandardBuiltinResources.UISprite);
                background = _database.GetBuiltinResource<Sprite>(NStandardBuiltinResources.Background);
                inputField = _database.GetBuiltinResource<Sprite>(NStandardBuiltinResources.InputFieldBackground);
                knob = _database.GetBuiltinResource<Sprite>(NStandardBuiltinResources.Knob);
                checkmark = _database.GetBuiltinResource<Sprite>(NStandardBuiltinResources.Checkmark);
                dropdown = _database.GetBuiltinResource<Sprite>(NStandardBuiltinResources.DropdownArrow);
                mask = _database.GetBuiltinResource<Sprite>(NStandardBuiltinResources.UIMask);
            }

            // Registration runs on every construction, after the static sprites are set, and uses
            // the same seven keys each time.
            Add("sprite_standard", standard);
            Add("sprite_background", background);
            Add("sprite_inputField", inputField);
            Add("sprite_knob", knob);
            Add("sprite_checkmark", checkmark);
            Add("sprite_dropdown", dropdown);
            Add("sprite_mask", mask);
        }

        #region -Constant-
        protected const string kStandardSpritePath = "UISprite.png";
        protected const string kBackgroundSpritePath = "Background.png";
        protected const string kInputFieldBackgroundPath = "InputFieldBackground.png";
        protected const string kKnobPath = "Knob.png";
        protected const string kCheckmarkPath = "Checkmark.png";
        protected const string kDropdownArrowPath = "DropdownArrow.png";
        protected const string kMaskPath = "UIMask.png";
        #endregion

        /// <summary>
        /// These fields are static, so an instance that reloads them replaces the sprites that
        /// every instance refers to.
        /// </summary>
        protected static Sprite standard;
        protected static Sprite background;
        protected static Sprite inputField;
        protected static Sprite knob;
        protected static Sprite checkmark;
        protected static Sprite dropdown;
        protected static Sprite mask;
        private readonly IAssetDatabase _database;
    }
}
