/*
 * Component on an area-water object: on Start it looks up its AreaWater record and attaches a blue
 * highlight effect, then shows or hides that highlight as the object is selected or deselected.
 * Selection changes and deletion are passed to AreaWaterController, which keeps the selected set.
 * isSelected mirrors that state so the highlight can be restored after the effect component is
 * rebuilt.
 */
using UnityEngine;
using VoxelTerrainCore;

namespace VoxTerrainLogic
{
    public class AreaWaterEditor : MonoBehaviour
    {
        public bool _needToDelete = false;
        public AreaWater _areaWater = null;
        public GameObject _sign = null;
        public GameObject _waterObj = null;
        public Vector3i _createPos;
        public bool isSelected;
        DefaultHighlightEffect _highlight = null;
        void Start()
        {
            isSelected = false;
            // The lookup is keyed by this GameObject, and the record found here is what gets added
            // to or removed from the controller's selection.
            _areaWater = AreaWaterManager._Instance.GetAreaWaterByObj(gameObject);
            InitHighlight();
        }
        /// <summary>
        /// Destroys the current effect and adds a fresh one, then shows the bound again when
        /// selected so the visible highlight keeps matching isSelected.
        /// </summary>
        public void ReAddHightLightEffect()
        {
            if(_highlight != null)
            {
                Destroy(_highlight);
                _highlight = null;
            }
            InitHighlight();
            if(isSelected)
            {
                ShowBound();
            }
        }
        void InitHighlight()
        {
            // The component type comes from TerrainLogicMgr.HighlightEffectType, so changing that
            // setting changes which effect is added here.
            _highlight = gameObject.AddComponent(Singleton<TerrainLogicMgr>.Instance.HighlightEffectType) as DefaultHighlightEffect;
            _highlight.SetColor(Color.blue);
        }
        public void SelecteSelf()
        {
            isSelected = true;
            Debug.Log("鼠标选中了该水面");
            AreaWaterController._Instance.AddSelectAreaWater(_areaWater);
            ShowBound();
        }
        public void CancelSelecte()
        {
            isSelected = false;
            AreaWaterController._Instance.RemoveSelectAreaWater(_areaWater);
            HideBound();
        }
        void ShowBound()
        {
            if(_highlight != null)
            {
                _highlight.SetHighlighted(true);
            }
        }
        void HideBound()
        {
            if(_highlight != null)
            {
                _highlight.SetHighlighted(false);
            }
        }
        public void DeleteSelf()
        {
            isSelected = false;
            AreaWaterController._Instance.DeleteAreaWaterByObj(gameObject);
        }
    }
}
