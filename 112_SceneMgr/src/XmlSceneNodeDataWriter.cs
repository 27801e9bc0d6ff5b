/*
 * Writes a scene node and, recursively, its children as nested obj elements in the format
 * XmlSceneNodeDataReader reads. Each element carries guid, buildParam, type, name, instance data
 * strings and the active flag. It then holds one transform comp (RectTransform if present,
 * otherwise Transform), an optional lua comp and, for custom-type nodes, hierarchy script data.
 * Writing calls GetFactoryBuildParam and stores the result in BuildParam, so serializing also
 * refreshes the node's state.
 */
using System;
using System.Xml;
using UnityEngine;
using CustomTypeInterface;
using ActionSystemShell;

namespace SceneMgr
{
    /// <summary>
    /// 场景节点数据写入
    /// </summary>
    class XmlSceneNodeDataWriter
    {
        public XmlElement element;  //xml元素

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="sceneNode">场景节点</param>
        /// <param name="doc">xml文档</param>
        /// <param name="isRoot">是否场景根节点</param>
        public XmlSceneNodeDataWriter(SceneNode sceneNode, XmlDocument doc, bool isRoot = false)
        {
            //创建场景节点元素
            element = doc.CreateElement("obj");

            //guid
            element.SetAttribute("guid", sceneNode.Guid);

            //判断是否是场景根节点
            if (isRoot || sceneNode.Type == SceneNodeType.Copy3DP)
            {
                // A root or Copy3DP RootNode with modelBuildParam set writes the model's build
                // parameter and type, recorded in RootLoadFinished, instead of its own. The saved
                // element therefore reloads as that model type.
                RootNode rootNode = sceneNode as RootNode;
                if (rootNode != null && rootNode.modelBuildParam != null)
                {
                    element.SetAttribute("buildParam", rootNode.modelBuildParam);
                    //类型：编辑或者展示
                    element.SetAttribute("type", SceneUtil.SceneNodeType2String(rootNode.modelType));
                }
                else
                {
                    sceneNode.BuildParam = sceneNode.GetFactoryBuildParam();

                    if (sceneNode.Type == SceneNodeType.Copy3DP)
                    {
                        // The reader does not load a Copy3DP element from its buildParam; its
                        // content comes from the child elements written below.
                        element.SetAttribute("buildParam", "");
                    }
                    else
                    {
                        //资源ID
                        element.SetAttribute("buildParam", sceneNode.BuildParam);
                    }

                    //类型：编辑或者展示
                    element.SetAttribute("type", SceneUtil.SceneNodeType2String(sceneNode.Type));
                }
            }
            else
            {
                sceneNode.BuildParam = sceneNode.GetFactoryBuildParam();

                //资源ID
                element.SetAttribute("buildParam", sceneNode.BuildParam);
                //类型：编辑或者展示
                element.SetAttribute("type", SceneUtil.SceneNodeType2String(sceneNode.Type));
            }
            //实例化名字
            element.SetAttribute("name", sceneNode.RealObject.name);
            //ACData数据
            element.SetAttribute("ACData", sceneNode.InstData);

            //制作之后修改状态后生成的实例化数据
            element.SetAttribute("factoryInstData", sceneNode.FactoryInstData);

            //制作之后实例化自定义恢复数据
            element.SetAttribute("customInstData", sceneNode.CustomInstData);

            //激活状态
            element.SetAttribute("isActive", sceneNode.RealObject.activeSelf.ToString());

            //最顶层的GameObject
            GameObject scenenNodeObj = sceneNode.RealObject;
            //判断场景根节点是否有RectTransform组件
            if (scenenNodeObj.GetComponent<RectTransform>() != null)
            {
                //写入RectTransform组件数据
                XmlRectTranformWriter rectTransformWriter = new XmlRectTranformWriter(scenenNodeObj.GetComponent<RectTransform>(), doc);

                // RectTransform is checked first because a RectTransform is also a Transform, and
                // GetComponent<Transform> would find it too.
                element.AppendChild(rectTransformWriter.element);
            }
            //判断场景根节点是否有Transform组件
            else if (scenenNodeObj.GetComponent<Transform>() != null)
            {
                //写入Transform组件数据
                XmlTransformWriter transformWriter = new XmlTransformWriter(scenenNodeObj.GetComponent<Transform>(), doc);

                element.AppendChild(transformWriter.element);
            }

            //判断场景根节点是否有Lua脚本组件且不是Link3DP类型或是场景根节点
            if (scenenNodeObj.GetComponent<AgentScriptBinder>() != null && (sceneNode.Type != SceneNodeType.Link3DP || isRoot))
            {
                //写入Lua脚本组件数据
                XmlLuaScriptWriter luaScriptWriter = new XmlLuaScriptWriter(scenenNodeObj.GetComponent<AgentScriptBinder>(), doc);

                // Link3DP nodes skip their script unless they are the root being written.
                element.AppendChild(luaScriptWriter.element);
            }

            //判断场景根节点实例化类是否是Hierarchy类型
            if (sceneNode is CustomTypeNode)
            {
                //级次化数据
                IHierarchy hierarchyData = sceneNode.HierarchyRoot;
                // Hierarchy script data is written only when the custom-type node exposes
                // hierarchy data.
                if (hierarchyData != null)
                {
                    //获取脚本
                    new XmlHierarchyLuaScriptWriter(hierarchyData, doc, element);
                }
            }

            //遍历场景根节点所的子节点
            foreach (SceneNode node in sceneNode.Children)
            {
                //判断是否包含场景节点
                if (sceneNode.RootSceneNode.IsContainSceneNode(node.Guid))
                {
                    //遍历子场景节点
                    XmlSceneNodeDataWriter childNode = new XmlSceneNodeDataWriter(node, doc);

                    // Only children that the root scene node still contains are written. Each uses
                    // a non-root writer, so the root-specific branch applies to them only if they
                    // are Copy3DP.
                    element.AppendChild(childNode.element);
                }
            }
        }
    }
}
