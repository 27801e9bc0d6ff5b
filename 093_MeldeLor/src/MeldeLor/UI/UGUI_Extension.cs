/*
 * Adds two UGUI helpers. EmptyForRaycast is a graphic that emits no geometry, so it draws nothing
 * but can still be hit by raycasts over its rectangle. ImageTranstion swaps an Image's sprite by
 * interaction state: Start points the base's state-change delegate at SetStaus, which picks the
 * sprite for that state and assigns it to Target.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MeldeLor.UI
{
    public class EmptyForRaycast : MaskableGraphic
    {
        protected EmptyForRaycast()
        {
            // Selects the VertexHelper path, so the OnPopulateMesh override below is the one that
            // builds the mesh.
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
    public class ImageTranstion : UiTranstionBehaviour
    {
        [SerializeField]
        Image _target;

        [SerializeField]
        Sprite _normal;

        [SerializeField]
        Sprite _highLight;

        [SerializeField]
        Sprite _press;

        [SerializeField]
        Sprite _disable;

        public Image Target
        {
            get
            {
                return _target;
            }
            set
            {
                _target = value;
                // Every assigned Image switches to sliced drawing, so the state sprites'
                // nine-slice borders take effect.
                _target.type = Image.Type.Sliced;
            }
        }

        public Sprite Normal
        {
            get
            {
                return _normal;
            }
            set
            {
                _normal = value;
            }
        }

        public Sprite HighLight
        {
            get
            {
                return _highLight;
            }
            set
            {
                _highLight = value;
            }
        }

        public Sprite Pressed
        {
            get
            {
                return _press;
            }
            set
            {
                _press = value;
            }
        }

        public Sprite Disabled
        {
            get
            {
                return _disable;
            }
            set
            {
                _disable = value;
            }
        }

        public TranstionStaus CurrentStaus
        {
            get;
            private set;
        }

        // 获取交互
        public bool Interactable

        {
            get
            {
                return base.Interactable;
            }
            // This declaration hides rather than overrides the base property, so callers holding a
            // UiTranstionBehaviour reference reach the base one and skip the re-evaluation below.
            set
            {
                base.Interactable = value;
                if (base.Interactable)
                    UpdateSelectionState(null);
                InternalEvaluateAndTransitionToSelectionState();
            }
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            UpdateSelectionState(null);
            InternalEvaluateAndTransitionToSelectionState();
        }
        protected override void Start()
        {
            base.Start();
            // Plain assignment replaces any delegate already held in OnTranstionStausChanged.
            OnTranstionStausChanged = new Action<TranstionStaus>(SetStaus);
        }
        public void SetStaus(TranstionStaus staus)
        {
            // With no Target it returns before CurrentStaus changes. A state whose sprite is
            // unassigned, or a value outside the four cases, leaves target null and clears the
            // sprite.
            if (!Target) return;
            Sprite target = null;
            switch (staus)
            {
                case TranstionStaus.Normal:
                    target = Normal;
                    break;
                case TranstionStaus.HightLight:
                    target = HighLight;
                    break;
                case TranstionStaus.Pressed:
                    target = Pressed;
                    break;
                case TranstionStaus.Disabled:
                    target = Disabled;
                    break;
            }
            CurrentStaus = staus;
            Target.sprite = target;
        }
    }
}
