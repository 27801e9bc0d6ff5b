/*
 * Filter objects that the container calls with changed artifact data, container data, reactions or
 * phenomena. Each one checks the incoming data against its ParaData conditions and trims it to the
 * requested property names through FindData. It then passes a closure that calls the user callback
 * to ContainerNotifyMgr.EnQueueOnMainThread instead of calling the callback directly. Each filter
 * also passes along the ContainerPara received through SetContainerPara, which is null until that
 * method is called. DataEventArgs, ArtifactsEventArgs and ReactionEventArgs carry the payload to
 * the callbacks.
 */
using RalvoRo.ChemistryEngine.Events;
using RalvoRo.ChemistryContainer;
using RalvoRo.ChemistryContainer.Events;
using System;
using System.Collections.Generic;

namespace DallaVio
{
    /// <summary>
    /// 容器GO里运行的线程(容器GUI)不允许主动操作GUI,否则unity直接崩掉
    /// 会引起问题的线程，容器主线程，容器工作线程，视图线程，渲染线程
    /// 解决办法:将[用户]关心的事件放入消息队列里,在Unity的 Update里间循环取出数据处理
    /// mini mvc是工作在视图线程,在容器渲染里诞生的主对象,大量的Mono的Update事件依赖它
    /// 它的Update事件居于后,所以队列调度只能放在容器渲染的Update里
    /// </summary>

    /// <summary>
    /// 事件筛选基类
    /// </summary>
    public interface IBaseEventFilter : ISimulation.IEventFilter
    {
        /// <summary>
        /// 设置回调显示参数
        /// </summary>
        /// <param name="para">回调显示参数</param>
        void SetContainerPara( ContainerPara para );
    }

    /// <summary>
    /// 输出数据
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        /// <summary>
        /// 物件数据
        /// </summary>
        private readonly Dictionary<string, object> datas;
        /// <summary>
        /// 物件数据
        /// </summary>
        public Dictionary<string, object> Datas
        {
            get { return datas; }
        }

        public DataEventArgs( Dictionary<string, object> datas )
        {
            // The dictionary is kept by reference, so the callback sees the same object the filter
            // built.
            this.datas = datas;
        }
    }

    /// <summary>
    /// 元件事件参数
    /// </summary>
    public class ArtifactsEventArgs : EventArgs
    {
        /// <summary>
        /// 集合数据
        /// </summary>
        public List<Dictionary<string, object>> Datas;

        public ArtifactsEventArgs() { }
        /// <summary>
        /// Datas is a public field, so it can also be assigned after the parameterless constructor.
        /// </summary>
        public ArtifactsEventArgs( List<Dictionary<string, object>> Datas ) { this.Datas = Datas; }
    }

    /// <summary>
    /// 容器数据变更--物件容量变动事件过滤器
    /// </summary>
    public class DataEventsFilter : IDataEventsFilter, IBaseEventFilter
    {
        /// <summary>
        /// 过滤触发后的处理方法
        /// </summary>
        private readonly EventHandler<DataEventArgs> callback;
        /// <summary>
        /// 返回的属性
        /// </summary>
        private readonly List<string> propNames;
        /// <summary>
        /// 参数
        /// </summary>
        private readonly ParaData[] paraDatas;

        /// <summary>
        /// 容器参数
        /// </summary>
        private ContainerPara Para;

        /// <summary>
        /// 只返回容器数据
        /// </summary>
        /// <param name="callback"></param>
        public DataEventsFilter( EventHandler<DataEventArgs> callback )
        {
            // With this constructor, propNames and paraDatas stay null. CheckArt then accepts any
            // non-empty artifact, and FindArtPropertys returns the whole dictionary.
            this.callback = callback;
        }

        /// <summary>
        /// 容器数据变更过滤器 
        /// </summary>
        /// <param name="callback">过滤器回调方法</param>
        public DataEventsFilter( EventHandler<DataEventArgs> callback, List<string> propNames, params ParaData[] paraDatas )
        {
            this.callback = callback;
            this.propNames = propNames;
            this.paraDatas = paraDatas;
        }

        /// <summary>
        /// 容器数据变更过滤器 
        /// </summary>
        /// <param name="callback">过滤器回调方法</param>
        public DataEventsFilter( EventHandler<DataEventArgs> callback, string phyType, string operateType, List<string> propNames )
        {
            this.callback = callback;
            this.propNames = propNames;
            // The array length is the number of non-empty arguments (0, 1 or 2), so only
            // conditions actually given are tested. For example, phyType "3" with a null
            // operateType gives a single PhyType condition.
            this.paraDatas = new ParaData[ ( string.IsNullOrEmpty( phyType ) ? 0 : 1 ) + ( string.IsNullOrEmpty( operateType ) ? 0 : 1 ) ];
            int index = 0;
            if ( !string.IsNullOrEmpty( phyType ) )
            {
                // The index++ here moves the operateType entry to slot 1 only when a PhyType entry
                // has taken slot 0.
                this.paraDatas.SetValue( new ParaData( ArtifactProperty.PhyType, phyType ), index++ );
            }
            if ( !string.IsNullOrEmpty( operateType ) )
            {
                // operateType is one string, but OperateTypes is read as a list on artifacts.
                // CheckArt therefore tests whether that list contains this value.
                this.paraDatas.SetValue( new ParaData( ArtifactProperty.OperateTypes, operateType ), index );
            }
        }

        /// <summary>
        /// 数据变更触发响应
        /// </summary>
        /// <param name="datas">更新的数据</param>
        private void OnDatasChanged( Dictionary<string, object> datas )
        {
            //物件数据变化
            if ( !FindData.CheckArt( datas, paraDatas ) )
                return;

            // This runs only after CheckArt has passed, so datas is non-empty and the result is
            // non-null. The result may still be empty.
            Dictionary<string, object> property = FindData.FindArtPropertys( datas, propNames );

            // No callback is queued when none of the requested properties are present.
            if ( property.Count > 0 )
            {
                // The closure captures the projected dictionary. When no names were given, that is
                // the incoming dictionary itself.
                ContainerNotifyMgr.EnQueueOnMainThread( () =>
                {
                    this.callback( this, new DataEventArgs( property ) );
                }, Para );//false   依赖于容器
            }
        }

        /// <summary>
        /// 物件数据变更过滤器
        /// </summary>
        /// <param name="datas">物件数据</param>
        public void Filter( Dictionary<string, object> datas )
        {
            OnDatasChanged( datas );
        }

        /// <summary>
        /// 产生现象过滤器
        /// </summary>
        /// <param name="datas">反应现象数据</param>
        public void ReactionFilter( Dictionary<string, object> datas )
        {
            // Reaction data skips both the ParaData test and the property projection and is
            // forwarded whole.
            ContainerNotifyMgr.EnQueueOnMainThread( () =>
             {
                 this.callback( this, new DataEventArgs( datas ) );
             }, Para );//false   依赖于容器
        }

        /// <summary>
        /// 容器容量变化过滤器
        /// </summary>
        /// <param name="datas">容器容量数据</param>
        public void ContainerFilter( Dictionary<string, object> datas )
        {
            // FindPropertysDic returns datas itself when propNames is null or empty, so in that
            // case the callback receives the full container data.
            Dictionary<string, object> data = FindData.FindPropertysDic( datas, propNames );
            if ( null == datas || 0 >= datas.Count )
                return;

            ContainerNotifyMgr.EnQueueOnMainThread( () =>
                {
                    this.callback( this, new DataEventArgs( data ) );
                }, Para );//false   依赖于容器
        }

        /// <summary>
        /// 设置回调显示参数
        /// </summary>
        /// <param name="para"></param>
        public void SetContainerPara( ContainerPara para )
        {
            // Every later queued callback from this filter carries the new value.
            this.Para = para;
        }
    }

    /// <summary>
    /// Receives a dictionary of many artifacts, keeps those that pass all ParaData conditions, and
    /// delivers one property dictionary per kept artifact as a list.
    /// </summary>
    public class ArtifactListEventsFilter : IArtifactListEventsFilter, IBaseEventFilter
    {
        /// <summary>
        /// 过滤触发后的处理方法
        /// </summary>
        private readonly EventHandler<ArtifactsEventArgs> callback;
        /// <summary>
        /// 返回的属性
        /// </summary>
        private readonly List<string> propNames;
        /// <summary>
        /// 参数
        /// </summary>
        private readonly ParaData[] paraDatas;

        /// <summary>
        /// 容器参数
        /// </summary>
        private ContainerPara Para;

        public ArtifactListEventsFilter( EventHandler<ArtifactsEventArgs> callback, List<string> propNames, params ParaData[] paraDatas )
        {
            this.callback = callback;
            this.propNames = propNames;
            this.paraDatas = paraDatas;
        }

        public ArtifactListEventsFilter( EventHandler<ArtifactsEventArgs> callback, List<string> phyTypes, string operateType, List<string> propNames )
        {
            this.callback = callback;
            this.propNames = propNames;
            // Built the same counted way as in DataEventsFilter, but phyTypes is a list. An
            // artifact passes when its PhyType, compared as text, equals any listed entry.
            this.paraDatas = new ParaData[ ( null == phyTypes || 0 >= phyTypes.Count ? 0 : 1 ) + ( string.IsNullOrEmpty( operateType ) ? 0 : 1 ) ];
            int index = 0;
            if ( null != phyTypes && 0 < phyTypes.Count )
            {
                this.paraDatas.SetValue( new ParaData( ArtifactProperty.PhyType, phyTypes ), index++ );
            }
            if ( !string.IsNullOrEmpty( operateType ) )
            {
                this.paraDatas.SetValue( new ParaData( ArtifactProperty.OperateTypes, operateType ), index );
            }
        }

        public ArtifactListEventsFilter( EventHandler<ArtifactsEventArgs> callback, List<string> phyTypes, string operateType, List<string> shapeType, List<string> propNames )
        {
            this.callback = callback;
            this.propNames = propNames;
            // Allows up to three conditions. Each index++ after a placed entry keeps them packed
            // in the order PhyType, OperateTypes, ShapeType with no null gaps. ShapeType is
            // compared as text against any entry in the list.
            this.paraDatas = new ParaData[ ( null == phyTypes || 0 >= phyTypes.Count ? 0 : 1 ) + ( string.IsNullOrEmpty( operateType ) ? 0 : 1 ) + ( null == shapeType || 0 >= shapeType.Count ? 0 : 1 ) ];
            int index = 0;
            if ( null != phyTypes && 0 < phyTypes.Count )
            {
                this.paraDatas.SetValue( new ParaData( ArtifactProperty.PhyType, phyTypes ), index++ );
            }
            if ( !string.IsNullOrEmpty( operateType ) )
            {
                this.paraDatas.SetValue( new ParaData( ArtifactProperty.OperateTypes, operateType ), index++ );
            }
            if ( null != shapeType && 0 < shapeType.Count )
            {
                this.paraDatas.SetValue( new ParaData( ArtifactProperty.ShapeType, shapeType ), index );
            }
        }


        public void Filter( Dictionary<string, object> datas )
        {
            // FindArtsDic returns datas unchanged when it is null or empty or when there are no
            // conditions. Otherwise it builds a new dictionary of the matching artifacts.
            Dictionary<string, object> artDic = FindData.FindArtsDic( datas, paraDatas );
            // This is null when no artifact survived the filtering, which the following check
            // relies on.
            List<Dictionary<string, object>> propsList = FindData.FindArtsPropertysDic( artDic, propNames );

            if ( null != propsList && 0 < propsList.Count )
            {
                // The captured list is delivered as built, one dictionary per matching artifact.
                ContainerNotifyMgr.EnQueueOnMainThread( () =>
                 {
                     this.callback( this, new ArtifactsEventArgs( propsList ) );
                 }, Para );//false   依赖于容器
            }
        }

        /// <summary>
        /// 设置回调显示参数
        /// </summary>
        /// <param name="para"></param>
        public void SetContainerPara( ContainerPara para )
        {
            this.Para = para;
        }
    }

    /// <summary>
    /// 反应现象事件参数
    /// </summary>
    public class ReactionEventArgs : EventArgs
    {
        /// <summary>
        /// 反应事件数据
        /// </summary>
        private readonly ReactionNotifyData notifyData;
        /// <summary>
        /// 事件数据
        /// </summary>
        public ReactionNotifyData NotifyData
        {
            get { return notifyData; }
        }

        public ReactionEventArgs( ReactionNotifyData notifyData )
        {
            this.notifyData = notifyData;
        }
    }

    /// <summary>
    /// 反应事件过滤器
    /// </summary>
    public class ReactionEventFilter : IReactionEventFilter, IBaseEventFilter
    {
        /// <summary>
        /// 过滤触发后的处理方法
        /// </summary>
        private readonly EventHandler<DrugReactionEventArgs> callback;

        /// <summary>
        /// 容器参数
        /// </summary>
        private ContainerPara Para;

        /// <summary>
        /// There are no conditions, so every reaction event is forwarded.
        /// </summary>
        public ReactionEventFilter( EventHandler<DrugReactionEventArgs> callback )
        {
            this.callback = callback;
        }

        /// <summary>
        /// 产生事件过滤处理方法
        /// </summary>
        /// <param name="args">参数</param>
        public void Filter( DrugReactionEventArgs args )
        {
            // The callback receives the same args instance, not a copy.
            ContainerNotifyMgr.EnQueueOnMainThread( () =>
            {
                this.callback( this, args );
            }, Para );//false   依赖于容器
        }

        /// <summary>
        /// 设置回调显示参数
        /// </summary>
        /// <param name="para"></param>
        public void SetContainerPara( ContainerPara para )
        {
            this.Para = para;
        }
    }

    /// <summary>
    /// 产生现象事件过滤器
    /// </summary>
    public class PhenomenonEventFilter : IPhenomenonEventFilter, IBaseEventFilter
    {
        /// <summary>
        /// 过滤触发后的处理方法
        /// </summary>
        private readonly EventHandler<DrugPhenomenonEventArgs> callback;

        /// <summary>
        /// 参数
        /// </summary>
        private readonly ParaData[] paraDatas;

        /// <summary>
        /// 容器参数
        /// </summary>
        private ContainerPara Para;

        /// <summary>
        /// 现象类型
        /// </summary>
        /// <param name="callback">回调接口</param>
        /// <param name="artID">物件ID</param>
        public PhenomenonEventFilter( EventHandler<DrugPhenomenonEventArgs> callback, string artID )
        {
            // A shortcut for a single ArtifactID condition.
            this.paraDatas = new ParaData[] { new ParaData( ArtifactProperty.ArtifactID, artID ) };
            this.callback = callback;
        }

        public PhenomenonEventFilter( EventHandler<DrugPhenomenonEventArgs> callback, params ParaData[] paraDatas )
        {
            this.paraDatas = paraDatas;
            this.callback = callback;
        }

        /// <summary>
        /// 设置回调显示参数
        /// </summary>
        /// <param name="para"></param>
        public void SetContainerPara( ContainerPara para )
        {
            this.Para = para;
        }

        /// <summary>
        /// 产生现象事件过滤处理方法
        /// </summary>
        /// <param name="args">参数</param>
        public void Filter( DrugPhenomenonEventArgs args )
        {
            // Events without a DrugPhenomenon are dropped without anything being queued.
            if ( null == args || null == args.DrugPhen )
                return;

            DrugPhenomenon drugPhen = args.DrugPhen;
            if ( null != this.paraDatas && 0 != this.paraDatas.Length )
            {
                foreach ( ParaData para in paraDatas )
                {
                    // Only ArtifactID and PhenomenonType keys are evaluated; conditions with any
                    // other key are ignored. ArtifactID is matched against relatedArtifactsID
                    // through the matching Check overload. PhenomenonType is compared as the
                    // ToString() text of phenType, and the first failing condition stops the
                    // callback.
                    if ( para.Key.Equals( ArtifactProperty.ArtifactID ) && !para.Check( drugPhen.relatedArtifactsID ) )
                    {
                        return;
                    }
                    else if ( para.Key.Equals( ArtifactProperty.PhenomenonType ) && !para.Check( drugPhen.phenType.ToString() ) )
                    {
                        return;
                    }
                }
            }
            // Reached only when every evaluated condition matched, or when there were no
            // conditions.
            ContainerNotifyMgr.EnQueueOnMainThread( () =>
            {
                this.callback( this, args );
            }, Para );
        }
    }
}
