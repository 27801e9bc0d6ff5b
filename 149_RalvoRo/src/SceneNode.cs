/*
 * Stores the top-level map and UI transforms in static fields, set through SetMapNode and
 * SetUINode and read through the properties, which return null until set; Clear resets both to
 * null.
 */
using UnityEngine;
/// <summary>
/// 顶层节点
/// 1.map节点
/// 2.UI节点
/// </summary>
public class SceneNode
{
    private static Transform g_tMapNode;
    private static Transform g_tUINode;
    public static Transform MapNode
    {
        get { return SceneNode.g_tMapNode; }
    }
    public static Transform UINode
    {
        get { return SceneNode.g_tUINode; }
    }

    public static void SetMapNode(Transform mapNode)
    {
        SceneNode.g_tMapNode = mapNode;
    }
    public static void SetUINode(Transform UINode)
    {
        SceneNode.g_tUINode = UINode;
    }
    public static void Clear()
    {
        g_tMapNode = null;
        g_tUINode = null;
    }
}
