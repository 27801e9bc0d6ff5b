/*
 * Maps the project's layer names to values from LayerUtility.GetLayerMask through one read-only
 * static property per name, each resolved again on every read rather than cached, and adds two
 * combined masks: one for all layers and one built from the lab object layer.
 */
using UnityEngine;
using RalvoRo.LabFramework;

/// <summary>
/// 层遮罩
/// </summary>
public static class LayerMasker
{
    private const string UILayerName = "UI";
    private const string LabObjectLayerName = "LabObject";
    private const string WireLayerName = "Wire";
    private const string WireHeadLayerName = "WireHead";
    private const string LightSourceLayerName = "LightSource";
    private const string VirtualImageLayerName = "VirtualImage";
    private const string WaterYSLayerName = "WaterYS";
    private const string WaterGSLayerName = "WaterGS";
    private const string ProjectorObjLayerName = "ProjectorObj";
    private const string ChargeOverlapName = "ChargeOverlap";
    /// <summary>
    /// Unlike the other names this one is public; Text3DLayer below looks it up.
    /// </summary>
    public const string Text3D = "Text3D";
    private const string Model3DLayerName = "Model3D";

    private const string ScreenLayerName = "Screen";
    private const string SceneObjectName = "SceneObject";

    /// <summary>
    /// int.MaxValue sets bits 0 through 30 only, so bit 31 stays clear.
    /// </summary>
    public static int AllLayerMask { get { return int.MaxValue; } }
    /// <summary>
    /// Shifts 1 by LabObjectLayer, treating that value as a layer index; if it were 8, the mask
    /// would be 256.
    /// </summary>
    public static int AllLabObjectMask { get { return 1 << LabObjectLayer; } }

    public static int UILayer          { get { return LayerUtility.GetLayerMask(UILayerName); } }
    public static int LabObjectLayer   { get { return LayerUtility.GetLayerMask(LabObjectLayerName); } }
    public static int WireLayer        { get { return LayerUtility.GetLayerMask(WireLayerName); } }
    public static int WireHeadLayer    { get { return LayerUtility.GetLayerMask(WireHeadLayerName); } }
    public static int LightSourceLayer { get { return LayerUtility.GetLayerMask(LightSourceLayerName); } }
    public static int VirtualImageLayer { get { return LayerUtility.GetLayerMask(VirtualImageLayerName); } }
    public static int WaterYSLayer { get { return LayerUtility.GetLayerMask(WaterYSLayerName); } }
    public static int WaterGSLayer { get { return LayerUtility.GetLayerMask(WaterGSLayerName); } }
    public static int ProjectorObjLayer { get { return LayerUtility.GetLayerMask(ProjectorObjLayerName); } }
    public static int ChargeOverlapLayer { get { return LayerUtility.GetLayerMask(ChargeOverlapName); } }
    public static int Text3DLayer { get { return LayerUtility.GetLayerMask(Text3D); } }
    public static int Model3DLayer { get { return LayerUtility.GetLayerMask(Model3DLayerName); } }

    public static int ScreenLayer { get { return LayerUtility.GetLayerMask(ScreenLayerName); } }
    public static int SceneObjectLayer { get { return LayerUtility.GetLayerMask(SceneObjectName); } }
}
