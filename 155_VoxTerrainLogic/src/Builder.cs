/*
 * Keeps the shared state of voxel terrain editing in one static instance: edit mode, action type,
 * strength, colour, terrain texture id, decoration placers and a list of random decoration data.
 * CreateInstance must run before Instance returns anything, and Reset sets it back to null. Update
 * forwards to the current operation unless the builder is closed. GetFireTarget turns the mouse
 * position into a terrain hit point, and DoAction uses such a point to place one light in light
 * mode. Setting ActionType to a light type arms that placement. AddRedoUndoRecord closes a drag
 * action in the world recorder with the current source, action and texture name.
 */
using UnityEngine;
using Ins;
using System.Collections.Generic;
using System;
using VoxelTerrainCore;
using VoxTerrainLogic;
using TerrainCommon;

namespace VoxTerrainLogic
{
/// <summary>
/// 构建器.
/// </summary>
public partial class Builder
{
    /// <summary>
    /// 具体操作
    /// </summary>
    public VoxOperateBase curOperation;
    /// <summary>
    /// 当前场景对象来源
    /// </summary>
    private EM_CommandSource curSource;
    /// <summary>
    /// Passed to WorldRecorder.EndDragAction together with curSource when a drag record is closed.
    /// </summary>
    private EM_CommandAction curAction;
    
    /// <summary>
    /// 当前3种模式类型
    /// </summary>
    [HideInInspector]
    public EditMode editMode = EditMode.BrushMode;
    /// <summary>
    /// to close builder.
    /// </summary>
    [HideInInspector]
    private bool closeBuilder;
    /// <summary>
    /// last raycasthit for add OperateRecord
    /// <remarks>
    ///[Warn]:
    ///Some place would use this.
    /// </remarks>
    /// </summary>
    public RaycastHit m_firstRaycastHit;
    /// <summary>
    /// modify block position.
    /// </summary>
    public Vector3 m_hitPos;

    /// <summary>
    ///save last raycasthit info.
    /// </summary>
    public RaycastHit m_raycastHit;

    DecorationPlacer decorationPlacer;
    /// <summary>
    /// Never assigned in this class, so DrawGizmos reaches it only through its null check.
    /// </summary>
    DecorationModifier decorationModifier;
    RandomPlaceDecoration RandomDecorationPlacer;
    /// <summary>
    /// Set through SetRandomDecState and forwarded to EndDragAction as its last argument.
    /// </summary>
    bool isRandomDec;
    /// <summary>
    /// Armed by the ActionType setter for the spot, point and directional light actions, and
    /// cleared by DoAction after it creates one light. Setting any other action leaves it as it is.
    /// </summary>
    bool lightCreating;
    GameObject curLight;
    private static Builder _instance;
    [HideInInspector]
    private float maxModifyDistance = 1000f;
    private float strength = 0.5f;
    private ActionDataType currentAction = ActionDataType.None;
    private string decorationName = "";
    private List<DecData> randomDecDatas = new List<DecData>();
    private Color currentColor = Color.white;

    /// <summary>
    /// Turned into a texture name through TextureManager when AddRedoUndoRecord runs.
    /// </summary>
    private uint m_uCurrTerraTextureID = 0;

    public Builder()
    {
        // Both placers are built here with the same arguments, so DecorationPlacer is never null
        // afterwards unless changed elsewhere.
        decorationPlacer = new DecorationPlacer(0.15f, 6, false);

        RandomDecorationPlacer = new RandomPlaceDecoration(0.15f, 6, false);
    }

    /// <summary>
    /// Read from BrushManager on every access rather than cached, so it follows whatever brush the
    /// manager currently holds.
    /// </summary>
    public Brush3D brush3D
    {
        get
        {
            return BrushManager.Instance.Brush3D;
        }
    }

    public EM_CommandSource CurSource
    {
        get { return curSource; }
        set { curSource = value; }
    }

    public GameObject CurLight
    {
        get { return curLight; }
        set { curLight = value; }

    }

    public bool CloseBuilder
    {
        get
        {
            return closeBuilder;
        }

        set
        {
            closeBuilder = value;
        }
    }

    public EM_CommandAction CurAction
    {
        get
        {
            return curAction;
        }

        set
        {
            curAction = value;
        }
    }

    public string DecorationName
    {
        get
        {
            return decorationName;
        }

        set
        {
            decorationName = value;
        }
    }

    /// <summary>
    /// Replaces any earlier instance; a new Builder starts with all of its state at the field
    /// defaults.
    /// </summary>
    public static void CreateInstance()
    {
        _instance = new Builder();
    }

    /// <summary>
    /// Null until CreateInstance runs and again after Reset.
    /// </summary>
    public static Builder Instance
    {
        get
        {
            return _instance;
        }

    }

    public void SetRandomDecState(bool b)
    {
        isRandomDec = b;
    }

    public uint CurrTerraTextureID
    {
        get { return m_uCurrTerraTextureID; }
        set { m_uCurrTerraTextureID = value; }
    }
    

    public EditMode EditModeType
    {
        get
        {
            return editMode;
        }

        set
        {
            editMode = value;
        }

    }

    public float Strength
    {
        get
        {
            return strength;
        }

        set
        {
            strength = value;
        }

    }

    public ActionDataType ActionType
    {
        get
        {
            return currentAction;
        }

        // Only arms the light placement and never disarms it. A later non-light value leaves
        // lightCreating true until DoAction consumes it.
        set
        {
            currentAction = value;
            if (currentAction == ActionDataType.SpotLight || currentAction == ActionDataType.PointLight || currentAction == ActionDataType.DirLight)
            {
                lightCreating = true;
            }
        }

    }

    public Color BlockColorIndex
    {
        get
        {
            return currentColor;
        }

        set
        {
            currentColor = value;
        }
    }

    public DecorationPlacer DecorationPlacer
    {
        get
        {
            return decorationPlacer;
        }
    }

    public RandomPlaceDecoration RandomPlaceDecoration
    {
        get
        {
            return RandomDecorationPlacer;
        }
    }

    /// <summary>
    /// Skips items that List.Contains already finds, so adding the same entry twice keeps one copy.
    /// </summary>
    public void AddRandomDecData(DecData item)
    {


        if (!randomDecDatas.Contains(item))
        {
            randomDecDatas.Add(item);
        }


    }

    public void ClearRandomDecData()
    {

        randomDecDatas.Clear();
    }

    /// <summary>
    /// Returns the live list, so changes the caller makes show up here too.
    /// </summary>
    public List<DecData> GetRandomDecDatas()
    {
        return this.randomDecDatas;
    }

    public bool OrnamentEditing { get; set; }

    /// <summary>
    /// Clears only the static reference. This object's fields, including the random decoration
    /// list, stay untouched.
    /// </summary>
    public void Reset()
    {
        _instance = null;
    }

    /// <summary>
    /// While CloseBuilder is true, the current operation receives no updates.
    /// </summary>
    public void Update()
    {
        if (closeBuilder)
            return;

        if(curOperation != null)
            curOperation._Update();
    }

    /// <summary>
    /// No record is written in DecorateMode. In the other modes, the current texture id is turned
    /// into a name before the drag action ends.
    /// </summary>
    public void AddRedoUndoRecord()
    {
        if (!(editMode == EditMode.DecorateMode))
        {
            string textureName = VoxelTerrainCore.TextureManager.Instance.GetTextureName(CurrTerraTextureID);

            WorldRecorder.Instance.EndDragAction(curSource, curAction, textureName, isRandomDec);
        }
    }

    /// <summary>
    /// Raycasts from the main camera through the mouse against the terrain layer mask. In
    /// DecorateMode the placer's own hit replaces the raycast result and its point is returned even
    /// if the raycast missed. Otherwise a miss returns null.
    /// </summary>
    public Vector3? GetFireTarget(out RaycastHit hit)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        bool isHigtRaycast = Physics.Raycast(ray.origin, ray.direction, out hit, maxModifyDistance, (int)(LayerManager.Instance.GetMask(TerrainLayer.VoxelTerrain_Map, TerrainLayer.VoxelTerrain_Map)));

        if (editMode == EditMode.DecorateMode)
        {
            if (decorationPlacer != null)
            {
                hit = decorationPlacer.GetFireTargeRaycastHit(Camera.main);
                return hit.point;
            }
        }

        if (isHigtRaycast)
        {
            return hit.point;
        }
        return null;
    }

    /// <summary>
    /// With a null point, or outside LightMode, this only logs its time. With a light placement
    /// armed, it creates a light 2 units above the point and returns it through obj. For example,
    /// point (3,0,5) gives a light at (3,2,5).
    /// </summary>
    public void DoAction(Vector3? point, Vector3i actionPos,ref GameObject obj)
    {
        System.DateTime beforeDT = System.DateTime.Now;
        if (point != null)
        {
            if (editMode == EditMode.LightMode)
            {
                if (lightCreating)
                {

                    // If currentAction changed to a non-light type after arming, no light is made
                    // and obj receives whatever curLight already held.
                    switch (currentAction)
                    {
                        case ActionDataType.SpotLight:
                            curLight = LightManager.Instance.CreateLight(VoxelTerrainCore.LightType.Spot);
                            curLight.transform.position = point.Value;
                            curLight.transform.position += Vector3.up * 2;
                            break;
                        case ActionDataType.PointLight:
                            curLight = LightManager.Instance.CreateLight(VoxelTerrainCore.LightType.Point);
                            curLight.transform.position = point.Value;
                            curLight.transform.position += Vector3.up * 2;
                            break;
                        case ActionDataType.DirLight:
                            curLight = LightManager.Instance.CreateLight(VoxelTerrainCore.LightType.Line);
                            curLight.transform.position = point.Value;
                            curLight.transform.position += Vector3.up * 2;
                            break;
                        default:
                            break;
                    }
                    obj = curLight;
                    // Disarms placement so the next DoAction selects an existing light instead of
                    // creating another.
                    lightCreating = false;
                    return;
                }else
                {
                    // Selects the light found by the ray query. If it finds none, curLight keeps
                    // its previous value.
                    if (TerrainLogicMgr.GetLightDataByRay() != null)
                    {
                        curLight = TerrainLogicMgr.GetLightDataByRay().gameObject;                       
                    }
                }
            }
        }

       
        // Not reached when a light was created, because that branch returns early.
        Debug.Log("DoAction Total Time : " + (System.DateTime.Now - beforeDT).ToString());
    }
    /// <summary>
    /// show or update metaball brush outline mesh.
    /// </summary>
    public void ShowChangeBrush()
    {
        // Only the mesh and the renderer visibility change; the brush transform is left as it is.
        if (brush3D != null)
        {
            brush3D.brushMeshFilter.mesh = BrushManager.Instance.CurBrushMesh;
            brush3D.brushRenderer.enabled = true;
        }

    }
    /// <summary>
    /// Spawns a 2-unit sphere 6 units ahead of the camera, launched forward at speed 25, with a
    /// random opaque colour.
    /// </summary>
    private void ThrowBall()
    {
        GameObject ball = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        ball.transform.localScale = new Vector3(2, 2, 2);
        ball.transform.position = Camera.main.transform.position;
        ball.transform.rotation = Camera.main.transform.rotation;
        ball.transform.position += ball.transform.forward * 6;
        ball.AddComponent<Rigidbody>();
        ball.GetComponent<Rigidbody>().velocity = ball.transform.forward * 25;
        ball.GetComponent<Renderer>().material.color = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1);
    }

    /// <summary>
    /// Each placer draws only if it exists.
    /// </summary>
    public void DrawGizmos()
    {
        if (decorationPlacer != null)
        {
            decorationPlacer.DrawGizmos();
        }

        if (decorationModifier != null)
        {
            decorationModifier.DrawGizmos();
        }


    }


    public delegate void ItemEventDelegate();
}
}
