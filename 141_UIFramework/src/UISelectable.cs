/*
 * Wraps a selectable control whose settings live in a UISelectableData held as ControlData,
 * translating between that data and Unity UI types. Properties cast stored integers to Transition
 * and Navigation modes and rebuild ColorBlock and AnimationTriggers from nested data objects,
 * while setters replace those nested objects whole. The target graphic is kept as a path relative
 * to a root transform, and sprite states as sprite names. When ControlData is not selectable data,
 * getters return fallbacks and setters do nothing.
 */
namespace UIFramework
{
    using UnityEngine;
    using UnityEngine.UI;

    // Selectable
    public class UISelectable : UIControlBase
    {
        public bool Interactable
        {
            get
            {
                var ret = false;
                if (ControlData is UISelectableData)
                {
                    ret = (ControlData as UISelectableData).interactable;
                }
                return ret;
            }
            set
            {
                if (ControlData is UISelectableData)
                {
                    (ControlData as UISelectableData).interactable = value;
                }
            }
        }

        public Selectable.Transition Transition
        {
            get
            {
                // None is the fallback only when ControlData is not selectable data; a stored
                // integer is cast straight to the enum.
                var ret = Selectable.Transition.None;
                if (ControlData is UISelectableData)
                {
                    ret = (Selectable.Transition)(ControlData as UISelectableData).transition;
                }
                return ret;
            }
            set
            {
                if (ControlData is UISelectableData)
                {
                    (ControlData as UISelectableData).transition = (int)value;
                }
            }
        }

        public ColorBlock Colors
        {
            get
            {
                // ColorBlock is a struct, so new ColorBlock() has every colour zero (transparent
                // black), multiplier 0 and fade 0; that is what comes back when the data is of
                // another type or colorTint is null.
                var ret = new ColorBlock();
                if (ControlData is UISelectableData)
                {
				    var colorTint = (ControlData as UISelectableData).colorTint;
					if (colorTint != null)
					{
						// The stored vector's a, b, c and d are read as red, green, blue and
						// alpha; the setter passes r, g, b, a to the JsonFloatVector4 constructor,
						// so a round trip keeps the colour as long as that constructor fills a to
						// d in order.
						ret.normalColor = new Color(colorTint.normalColor.a, colorTint.normalColor.b, colorTint.normalColor.c, colorTint.normalColor.d);
						ret.highlightedColor = new Color(colorTint.highlightedColor.a, colorTint.highlightedColor.b, colorTint.highlightedColor.c, colorTint.highlightedColor.d);
						ret.pressedColor = new Color(colorTint.pressedColor.a, colorTint.pressedColor.b, colorTint.pressedColor.c, colorTint.pressedColor.d);
						ret.disabledColor = new Color(colorTint.disabledColor.a, colorTint.disabledColor.b, colorTint.disabledColor.c, colorTint.disabledColor.d);
						ret.colorMultiplier = colorTint.colorMultiplier;
						ret.fadeDuration = colorTint.fadeDuration;
					}
                }
                return ret;
            }
            set
            {
                // Builds a new ColorTintData each time, so holders of the previous colorTint
                // object do not see the change.
                if (ControlData is UISelectableData)
                {
					(ControlData as UISelectableData).colorTint = new ColorTintData{
						normalColor = new JsonFloatVector4(value.normalColor.r, value.normalColor.g, value.normalColor.b, value.normalColor.a),
						highlightedColor = new JsonFloatVector4(value.highlightedColor.r, value.highlightedColor.g, value.highlightedColor.b, value.highlightedColor.a),
						pressedColor = new JsonFloatVector4(value.pressedColor.r, value.pressedColor.g, value.pressedColor.b, value.pressedColor.a),
						disabledColor = new JsonFloatVector4(value.disabledColor.r, value.disabledColor.g, value.disabledColor.b, value.disabledColor.a),
						colorMultiplier = value.colorMultiplier,
						fadeDuration = value.fadeDuration,
					};
                }
            }
        }

        public AnimationTriggers AnimationTriggers
        {
            get
            {
                // Starts from a fresh AnimationTriggers, returned unchanged when there is no
                // animations data.
                var ret = new AnimationTriggers();
                if (ControlData is UISelectableData)
                {
				    var animations = (ControlData as UISelectableData).animations;
					if (animations != null)
					{
						ret.normalTrigger = animations.normalTrigger;
						ret.highlightedTrigger = animations.highlightedTrigger;
						ret.pressedTrigger = animations.pressedTrigger;
						ret.disabledTrigger = animations.disabledTrigger;
					}
                }
                return ret;
            }
            set
            {
                // Replaces the whole animations object with a copy of the four trigger names.
                if (ControlData is UISelectableData)
                {
					(ControlData as UISelectableData).animations = new AnimationData{
						normalTrigger = value.normalTrigger,
						highlightedTrigger = value.highlightedTrigger,
						pressedTrigger = value.pressedTrigger,
						disabledTrigger = value.disabledTrigger,
					};
                }
            }
        }

		public Navigation Navigation
		{
			get
			{
				// Only the mode is kept in data: the getter starts from Unity's default navigation
				// and sets the mode, so explicit neighbour targets assigned through the setter are
				// lost.
				var ret = Navigation.defaultNavigation;
				if (ControlData is UISelectableData)
				{
					ret.mode = (Navigation.Mode)(ControlData as UISelectableData).navigation;
				}
				return ret;
			}
			set
			{
				if (ControlData is UISelectableData)
				{
					(ControlData as UISelectableData).navigation = (int)value.mode;
				}
			}
		}

        public UISelectable() : base()
        {
            ControlData = new UISelectableData();
        }

        public UISelectable(int id) : base(id)
        {
            ControlData = new UISelectableData();
        }
        
        public override void SetPrefabName()
        {
            if(ControlData != null)
            {
                ControlData.prefabName = "BaseSelectable";
            }
        }

		/// <summary>
		/// Resolves the stored targetGraphic path as a Graphic under root, which should be the
		/// transform used when the path was recorded.
		/// </summary>
		public Graphic GetTargetGraphic(Transform root)
		{
			Graphic item = null;
			if (ControlData is UISelectableData)
			{
				var itemPath = (ControlData as UISelectableData).targetGraphic;
				item = Tools.FindTarget<Graphic>(itemPath, root);
			}
			return item;
		}

		/// <summary>
		/// Records the graphic's path relative to root; a null graphic or root leaves the old path.
		/// </summary>
		public void SetTargetGraphic(Graphic graphic, Transform root)
		{
			if (graphic != null && root != null && ControlData is UISelectableData)
			{
				string path = string.Empty;
				Tools.GetPathByRoot(graphic.transform, root, ref path);
				(ControlData as UISelectableData).targetGraphic = path;
			}
		}

		/// <summary>
		/// Returns the stored SpriteSwapData object itself rather than a SpriteState, so changes to
		/// it alter ControlData; null when the data is of another type.
		/// </summary>
		public SpriteSwapData GetSpriteState()
		{
			SpriteSwapData spriteSwap = null;
			if (ControlData is UISelectableData)
			{
				spriteSwap = (ControlData as UISelectableData).spriteSwap;
			}
			return spriteSwap;
		}

		/// <summary>
		/// Stores only sprite names, writing an empty string for each missing sprite, so only the
		/// names survive.
		/// </summary>
		public void SetSpriteState(SpriteState state)
		{
			if (ControlData is UISelectableData)
			{
				(ControlData as UISelectableData).spriteSwap = new SpriteSwapData
				{
					highlightedSpriteRes = state.highlightedSprite != null ? state.highlightedSprite.name : string.Empty,
					pressedSpriteRes = state.pressedSprite != null ? state.pressedSprite.name : string.Empty,
					disabledSpriteRes = state.disabledSprite != null ? state.disabledSprite.name : string.Empty,
				};
			}
		}
    }
}
