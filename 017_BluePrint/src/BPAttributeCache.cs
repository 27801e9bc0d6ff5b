/*
 * A single shared cache, created on first access to Instance, holds a table of blueprint
 * attributes mapped to types and a list of live nodes, and answers lookups by node ID, by
 * reflected method or by method ID. TemplateDic and BPNodes are not set here, so callers must
 * assign them before the matching lookup runs. Every lookup is a linear scan that returns the
 * first match or null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Welrazo.MessageHelper;


namespace BluePrint
{
    /// <summary>
    /// 节点缓存
    /// </summary>
    public class BPAttributeCache
    {
        /// <summary>
        /// 反射出的方法属性
        /// </summary>
        public Dictionary<BluePrintAttribute, Type> TemplateDic;


        /// <summary>
        /// 当前活动的节点列表
        /// </summary>
        public List<CBaseBluePrintNode> BPNodes;

        private static BPAttributeCache instance = null;

        /// <summary>
        /// 单实例属性
        /// </summary>
        public static BPAttributeCache Instance
        {
            get
            {
                // The instance is built lazily on the first read of the property, and every later
                // read returns that same object.
                if (instance == null)
                {
                    instance = new BPAttributeCache();
                }

                return instance;
            }
        }

        /// <summary>
        /// 通过节点的唯一ID获取节点实体
        /// </summary>
        public CBaseBluePrintNode GetNodeByNodeID(string nodeID)
        {
            // The scan is in list order, so if two nodes share an ID only the earlier one is
            // found.
            for (int i = 0; i < BPNodes.Count; i++)
            {
                if (nodeID == BPNodes[i].NodeId)
                {
                    return BPNodes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 通过方法名称获取某个方法的核心属性
        /// </summary>
        public BluePrintAttribute GetBPAttributeByMethod(MethodInfo method)
        {
            // Passing true includes attributes inherited from base method declarations.
            object[] attributes = method.GetCustomAttributes(true);

            foreach (var attribute in attributes)
            {
                // An exact type comparison is used, so an attribute of a subclass of
                // BluePrintAttribute is skipped.
                if (attribute.GetType() == typeof(BluePrintAttribute))
                {
                    return attribute as BluePrintAttribute;
                }
            }
            return null;
        }

        /// <summary>
        /// 通过方法ID获取某个方法的核心属性
        /// </summary>
        public BluePrintAttribute GetBPAttributeBymethodID(string methodID)
        {
            // The match is on the key's MethodId, and the first key in dictionary enumeration
            // order wins.
            foreach (KeyValuePair<BluePrintAttribute, Type> keyValue in TemplateDic)
            {
                if (keyValue.Key.MethodId == methodID)
                {
                    return keyValue.Key;
                }
            }

            return null;
        }
    }
}
