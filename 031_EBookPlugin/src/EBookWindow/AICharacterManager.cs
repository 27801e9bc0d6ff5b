using System.Collections.Generic;
using EBookWindow.Scripts;
using NDPluginsKit.UISystem;
using UnityEngine;
using CameraType = EBookWindow.Scripts.CameraType;

namespace EBookWindow
{
    /// <summary>
    /// The AI mentor's character models: one per CharacterType, created on first show under one root, seen by the
    /// AI camera; one model is shown at a time. UI panels follow the shown model on screen.
    /// </summary>
    public class AICharacterManager
    {
        private static AICharacterManager _instance;
        public static AICharacterManager Instance
        {
            get { return _instance ?? (_instance = new AICharacterManager()); }
        }

        public const string ModelFolder = "EBook/AI/AIModels/";

        public bool hasInitCharacterModule;
        public CharacterType defaultCreateCharacterType = CharacterType.MaoZeDong;
        public CharacterType curSelectType = CharacterType.None;

        private GameObject _root;
        private readonly Dictionary<CharacterType, GameObject> _models = new Dictionary<CharacterType, GameObject>();

        public void Init()
        {
            if (hasInitCharacterModule)
            {
                return;
            }
            _root = new GameObject("AICharacters");
            hasInitCharacterModule = true;
            curSelectType = defaultCreateCharacterType;
        }

        /// <summary>The model of type, or of the selected type for None; null when it was never created.</summary>
        public GameObject GetCharacter(CharacterType type)
        {
            if (type == CharacterType.None)
            {
                type = curSelectType;
            }
            GameObject go;
            return _models.TryGetValue(type, out go) && go != null ? go : null;
        }

        /// <summary>Shows the model of type (hiding the others) or hides it.</summary>
        public void HideAndShowModel(CharacterType type, bool show)
        {
            if (type == CharacterType.None)
            {
                return;
            }
            foreach (var pair in _models)
            {
                if (pair.Value != null && pair.Key != type)
                {
                    pair.Value.SetActive(false);
                }
            }
            var model = GetCharacter(type) ?? CreateModel(type);
            model.SetActive(show);
            FrameworkUIManager.GetInstance().CloseWnd<DlgAIQuestionMark>();
            if (show)
            {
                curSelectType = type;
                // The shown character hints at its questions for the open book.
                model.GetComponent<AIEvent>().OpenAIQuestionMark();
            }
        }

        public void DisableCurrentModel()
        {
            var model = GetCharacter(CharacterType.None);
            if (model != null)
            {
                model.SetActive(false);
            }
            FrameworkUIManager.GetInstance().CloseWnd<DlgAIQuestionMark>();
        }

        /// <summary>Whether the pointer is over the shown model, as the AI camera sees it.</summary>
        public bool IsOverModel()
        {
            var model = GetCharacter(CharacterType.None);
            var camera = EBookCamera.Instance.Get(CameraType.AI);
            if (model == null || !model.activeInHierarchy || camera == null)
            {
                return false;
            }
            RaycastHit hit;
            return Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) && hit.collider != null
                && hit.collider.gameObject.tag == AIUtil.AI_TAG;
        }

        /// <summary>Places ui to the right of the shown model, vertically centred on it.</summary>
        public void SetUiFollowCenterRight(RectTransform ui, Camera aiCamera, Camera uiCamera, Canvas canvas)
        {
            Follow(ui, aiCamera, uiCamera, canvas, new Vector2(0f, 0.5f), Vector3.right);
        }

        /// <summary>Places ui above the shown model, horizontally centred on it.</summary>
        public void SetUiFollowCenterTop(RectTransform ui, Camera aiCamera, Camera uiCamera, Canvas canvas)
        {
            Follow(ui, aiCamera, uiCamera, canvas, new Vector2(0.5f, 0f), Vector3.up);
        }

        private void Follow(RectTransform ui, Camera aiCamera, Camera uiCamera, Canvas canvas, Vector2 pivot, Vector3 side)
        {
            var model = GetCharacter(CharacterType.None);
            if (ui == null || aiCamera == null || canvas == null || model == null)
            {
                return;
            }
            Vector3 screen = aiCamera.WorldToScreenPoint(model.transform.position + side * 0.5f);
            Vector2 local;
            var canvasRect = canvas.transform as RectTransform;
            // An overlay canvas maps screen points without a camera.
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                uiCamera = null;
            }
            if (canvasRect != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screen, uiCamera, out local))
            {
                ui.pivot = pivot;
                ui.localPosition = new Vector3(local.x, local.y, 0f);
            }
        }

        private GameObject CreateModel(CharacterType type)
        {
            var prefab = Resources.Load<GameObject>(ModelFolder + type);
            var model = prefab != null ? Object.Instantiate(prefab) : new GameObject(type.ToString());
            model.name = type.ToString();
            if (_root == null)
            {
                _root = new GameObject("AICharacters");
            }
            model.transform.SetParent(_root.transform, false);
            // In the lower right of the AI camera's view, where its ray from the pointer finds it.
            var camera = EBookCamera.Instance.Get(CameraType.AI);
            model.transform.position = camera.ViewportToWorldPoint(new Vector3(0.85f, 0.3f, 2f));
            model.tag = AIUtil.AI_TAG;
            if (model.GetComponent<Collider>() == null)
            {
                model.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.4f, 0.2f);
            }
            var ev = model.GetComponent<AIEvent>() ?? model.AddComponent<AIEvent>();
            ev.type = type;
            _models[type] = model;
            return model;
        }
    }
}
