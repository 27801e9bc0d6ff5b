/*
 * Drives one container simulation tick by calling the manager singleton's phases in a fixed order:
 * engine data update, container check, transfer, operation check, post-processing. Any exception
 * is written to the console, so a failure skips the rest of that tick without stopping the engine
 * loop.
 */
using System;
using RalvoRo.ChemistryEngine.Core;

namespace RalvoRo.ChemistryContainer
{   
    /// <summary>
    /// 容器的检查处理器
    /// </summary>
    internal class ContainerCheckProcessor : EngineProcessor
    {
        /// <summary>
        /// 处理器的推动
        /// </summary>
        /// <param name="speedRate">Speed rate.</param>
        public override void Update(double speedRate)
        {
            try
            {
                //引擎数据更新
                ChemistryContainerMgr.GetInstance().UpdateOwnersEngineData();
                //容器检测
                ChemistryContainerMgr.GetInstance().ContainerCheck();
                //容器转移
                ChemistryContainerMgr.GetInstance().ContaineTransfer();
                //容器操作检测
                ChemistryContainerMgr.GetInstance().OperateCheck();
                //容器处理后的操作
                ChemistryContainerMgr.GetInstance().ProcessorPost();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception:{0}:{1}",e.Message,e.StackTrace);
            }
        }
    }
}
