/*
 * Filters and projects artifact data held as string-keyed dictionaries, and defines two small
 * holders for queued callbacks. ParaData is a key paired with either one accepted value or a list
 * of accepted values. FindData.CheckArt tests one artifact's dictionary against an array of
 * ParaData, and FindArts/FindArtsDic apply that test to every entry of an outer dictionary of
 * artifacts. FindArtsPropertysDic, FindPropertysDic and FindArtPropertys then narrow the data to a
 * requested set of property names. QueueAction pairs an Action with a ContainerPara whose
 * isDestroy flag stays mutable after construction.
 */
using ASETool;
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryContainer.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DallaVio
{
    /// <summary>
    /// 容器回传队列处理
    /// </summary>
    internal class QueueAction
    {
        /// <summary>
        /// 容器全局参数
        /// </summary>
        public ContainerPara containerPara { get; private set; }
        /// <summary>
        /// 回调方法
        /// </summary>
        public Action action { get; private set; }

        /// <summary>
        /// Both values are stored as given. ContainerPara is a class held by reference, so a later
        /// change to its isDestroy flag is visible through this QueueAction.
        /// </summary>
        public QueueAction( ContainerPara containerPara, Action action )
        {
            this.containerPara = containerPara;
            this.action = action;
        }
    }

    /// <summary>
    /// 容器全局参数
    /// </summary>
    public class ContainerPara
    {
        /// <summary>
        /// true:容器已销毁 拒绝回传
        /// </summary>
        public bool isDestroy { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isDestroy">同容器运行 true:容器已销毁 拒绝回传</param>
        public ContainerPara( bool isDestroy )
        {
            // The flag has a public setter, so one instance handed to several filters through
            // SetContainerPara shows a single change to all of them.
            this.isDestroy = isDestroy;
        }
    }

    /// <summary>
    /// 过滤参数数据
    /// </summary>
    public class ParaData
    {
        /// <summary>
        /// 查询的内容键名
        /// </summary>
        public string Key { get; private set; }
        /// <summary>
        /// 查询的内容键对应值
        /// </summary>
        public string Value { get; private set; }
        /// <summary>
        /// 查询的内容键对应多值
        /// </summary>
        public List<string> Values { get; private set; }

        /// <summary>
        /// Set only by the constructors. True means only Value is set and Values stays null; false
        /// means only Values is set and Value stays null. Every Check overload branches on this
        /// flag to pick which one to read.
        /// </summary>
        private readonly bool isSingle;

        /// <summary>
        /// 单一参数
        /// </summary>
        /// <param name="Key">过滤参数键名</param>
        /// <param name="Value">过滤参数键值</param>
        public ParaData( string Key, string Value )
        {
            this.Key = Key;
            this.Value = Value;
            this.isSingle = true;
        }

        /// <summary>
        /// 参数集合
        /// </summary>
        /// <param name="Key">过滤参数键名</param>
        /// <param name="Values">过滤参数键值</param>
        public ParaData( string Key, List<string> Values )
        {
            // The list is kept by reference, not copied, so later edits by the caller change what
            // Check accepts.
            this.Key = Key;
            this.Values = Values;
            this.isSingle = false;
        }

        /// <summary>
        /// 单一字符串校验
        /// </summary>
        /// <param name="checkPara">待校验的参数</param>
        /// <returns>true:检验通过 false:检验不通过</returns>
        public bool Check( string checkPara )
        {
            // Single mode compares with string equality, which is ordinal and case-sensitive. List
            // mode uses List.Contains, so Values {"1","3"} accepts "3" but rejects "2".
            if ( isSingle )
            {
                return this.Value.Equals( checkPara );
            }
            else
            {
                return this.Values.Contains( checkPara );
            }
        }

        /// <summary>
        /// 字符串集合接受什匹配
        /// </summary>
        /// <param name="checkPara">待匹配字符串数组</param>
        /// <returns>true:完全匹配 false:不匹配</returns>
        public bool Check( string[] checkPara )
        {
            // A null array counts as a match rather than a rejection.
            if ( null == checkPara )
                return true;

            if ( isSingle )
            {
                // Single mode is true when Value appears anywhere in the array.
                return checkPara.Contains( Value );
            }
            else
            {
                // List mode is true when at least one of Values is also in the array. For example,
                // Values {"a","b"} against ["b","c"] matches on "b".
                return Values.Intersect( checkPara ).ToArray().Length != 0;
            }
        }

        /// <summary>
        /// 字符串集合接受什匹配
        /// </summary>
        /// <param name="checkPara"></param>
        /// <returns></returns>
        public bool Check( List<string> checkPara )
        {
            // Uses the same any-overlap rule as the array overload. CheckArt sends list-valued
            // artifact properties here.
            if ( isSingle )
            {
                return checkPara.Contains( Value );
            }
            else
            {
                return Values.Intersect( checkPara ).ToArray().Length != 0;
            }
        }
    }

    /// <summary>
    /// 查询物件字典数据
    /// </summary>
    internal static class FindData
    {
        /// <summary>
        /// 查询元件数据
        /// </summary>
        /// <param name="datas">元件</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public static Dictionary<string, object> FindArtsDic( Dictionary<string, object> datas, params ParaData[] parameters )
        {
            // A null or empty input is returned unchanged, so null stays null. With no filters the
            // same instance comes back, not a copy.
            if ( null == datas || !( 0 < datas.Count ) )
            {
                return datas;
            }
            if ( parameters == null || parameters.Length == 0 )
            {
                return datas;
            }
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach ( KeyValuePair<string, object> data in datas )
            {
                // Entries whose value is not a non-empty nested dictionary are left out of the
                // result.
                Dictionary<string, object> artTemp = ( data.Value as Dictionary<string, object> );
                if ( null == artTemp || !( 0 < artTemp.Count ) )
                {
                    continue;
                }
                if ( CheckArt( artTemp, parameters ) )
                {
                    // The kept value is the source artifact's own dictionary instance, so mutating
                    // the result mutates the source.
                    result[ data.Key ] = artTemp;
                }
            }
            return result;
        }

        /// <summary>
        /// 查找元件指定字段信息
        /// </summary>
        /// <param name="artifacts">元件集合</param>
        /// <param name="propNames">需要查找的属性名称</param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> FindArtsPropertysDic( Dictionary<string, object> artifacts, List<string> propNames )
        {
            // Returns null, not an empty list, when there are no artifacts.
            // ArtifactListEventsFilter.Filter tests for that null.
            List<Dictionary<string, object>> propsList = null;
            //集合数据异常
            if ( null == artifacts || !( 0 < artifacts.Count ) )
                return propsList;

            propsList = new List<Dictionary<string, object>>( artifacts.Count );
            //传入属性为空，查找属性为空
            if ( null == propNames || !( 0 < propNames.Count ) )
            {
                // With no property names, each artifact's whole dictionary is added by reference.
                // A value that is not a dictionary adds a null entry.
                foreach ( KeyValuePair<string, object> art in artifacts )
                {
                    Dictionary<string, object> dataTemp = art.Value as Dictionary<string, object>;
                    propsList.Add( dataTemp );
                }
            }
            else
            {
                foreach ( KeyValuePair<string, object> art in artifacts )
                {
                    // Each output dictionary holds only the requested keys that the artifact
                    // actually has. Names {"A","B"} against an artifact with only A yield {A}. An
                    // artifact with none of them still adds an empty dictionary, so there is one
                    // entry per artifact.
                    Dictionary<string, object> props = new Dictionary<string, object>( propNames.Count );
                    Dictionary<string, object> dataTemp = art.Value as Dictionary<string, object>;
                    foreach ( KeyValuePair<string, object> val in dataTemp )
                    {
                        if ( propNames.Contains( val.Key ) )
                        {
                            props[ val.Key ] = val.Value;
                        }
                    }
                    propsList.Add( props );
                } 
            }

            return propsList;
        }

        /// <summary>
        /// 查询容器影响数据
        /// </summary>
        /// <param name="datas">影响</param>
        /// <param name="propNames">需要筛选的属性</param>
        /// <returns></returns>
        public static Dictionary<string, object> FindPropertysDic( Dictionary<string, object> datas, List<string> propNames )
        {
            // If either argument is null or empty, the original dictionary comes back unfiltered.
            // An empty propNames therefore means every property.
            if ( null == datas || !( 0 < datas.Count ) || null == propNames || !( 0 < propNames.Count ) )
            {
                return datas;
            }
            Dictionary<string, object> result = new Dictionary<string, object>( propNames.Count );

            foreach ( KeyValuePair<string, object> data in datas )
            {
                if ( propNames.Contains( data.Key ) )
                {
                    result[ data.Key ] = data.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// 查找元件属性
        /// </summary>
        /// <param name="artDatas">元件属性集合</param>
        /// <param name="propNames">需要筛选的属性</param>
        /// <returns></returns>
        public static Dictionary<string, object> FindArtPropertys( Dictionary<string, object> artDatas, List<string> propNames )
        {
            // Applies the same rule as FindPropertysDic to one artifact's properties. With no
            // names, the artifact's own dictionary is returned by reference.
            if ( null == artDatas || !( 0 < artDatas.Count ) || null == propNames || !( 0 < propNames.Count ) )
            {
                return artDatas;
            }
            Dictionary<string, object> result = new Dictionary<string, object>( propNames.Count );

            foreach ( KeyValuePair<string, object> data in artDatas )
            {
                if ( propNames.Contains( data.Key ) )
                {
                    result[ data.Key ] = data.Value;
                }
            }

            return result;
        }
        /// <summary>
        /// 查询物件
        /// </summary>
        /// <param name="artfacts">物件数据</param>
        /// <param name="parameters">参数</param>
        public static Dictionary<string, object> FindArts( Dictionary<string, object> artfacts, params ParaData[] parameters )
        {
            // Null or empty input returns the shared Helper.NULL_DICTIONARY_OBJECT. FindArtsDic
            // instead echoes the input in this case.
            if ( null == artfacts || !( 0 < artfacts.Count ) )
            {
                return Helper.NULL_DICTIONARY_OBJECT;
            }
            if ( null == parameters || 0 == parameters.Length )
            {
                return artfacts;
            }
            Dictionary<string, object> result = new Dictionary<string, object>();
            foreach ( KeyValuePair<string, object> artifact in artfacts )
            {
                // A value that is not a dictionary, or is an empty one, makes CheckArt return
                // false, so it drops out of the result.
                Dictionary<string, object> artTemp = ( artifact.Value as Dictionary<string, object> );
                //物件筛选
                if ( CheckArt( artTemp, parameters ) )
                {
                    result[ artifact.Key ] = artifact.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// 校验物件是否复合需求
        /// </summary>
        /// <param name="artDatas">物件数据</param>
        /// <param name="parameters">参数</param>
        /// <returns>true:复合条件</returns>
        public static bool CheckArt( Dictionary<string, object> artDatas, params ParaData[] parameters )
        {
            // An empty artifact never matches. An empty filter array matches any non-empty
            // artifact.
            if ( null == artDatas || !( 0 < artDatas.Count ) )
            {
                return false;
            }
            if ( null == parameters || 0 == parameters.Length )
            {
                return true;
            }
            foreach ( ParaData para in parameters )
            {
                object val;
                //参数存在物件数据中
                if ( artDatas.TryGetValue( para.Key, out val ) )
                {
                    // OperateTypes and MatNames are read as List<string> and use the any-overlap
                    // rule. Every other property is compared through ToString(), so a stored value
                    // 2 matches a filter value "2".
                    if ( ArtifactProperty.OperateTypes.Equals( para.Key ) ||
                        ArtifactProperty.MatNames.Equals( para.Key ) )
                    {
                        if ( !para.Check( val as List<string> ) )
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if ( !para.Check( val.ToString() ) )
                        {
                            return false;
                        }
                    }
                }
            }
            // Reached only when every filter whose key the artifact has matched, which is a
            // logical AND across the ParaData array.
            return true;
        }
    }
}
