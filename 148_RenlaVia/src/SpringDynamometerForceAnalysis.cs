/*
 * Works out forces for a spring scale. Link queries get the spring force along the link direction,
 * unless the scale hangs on a pulley. When the hook is attached to a pulley, the final-force pass
 * sets the spring's stretch from that pulley's stored balance force.
 */
using System.Collections.Generic;
using UnityEngine;
 
namespace RenlaVia
{
    /// <summary>
    /// 弹簧秤对弹簧拴的物体进行受力计算 只计算绳子力 不计算重物的影响 弹簧秤有多力则如果有重物的话还需要加上重力 绳子力会省略
    /// </summary>
    public class SpringDynamometerForceAnalysis : ForceAnalysis
    {

        public SpringDynamometerForceAnalysis(MechanicObject owner):base(owner)
        { 

        }
        /// <summary>
        /// 这个函数的主要作用是获取Owner受到toObject的力 不考虑糙不粗糙 只考虑绳子的力
        /// </summary>
        /// <param name="toObject">some mechanic </param>
        /// <param name="analysedLinkDataSet"> 已经被分析的 防止循环递归的问题</param>
        /// <returns>Owner to toObject</returns>
        internal override Vector3 GetLinkForceToObject(MechanicObject toObject, System.Collections.Generic.HashSet<LinkData> analysedLinkDataSet = null)
        {
            Vector3 result = Vector3.zero;
            SpringDynamometer springDynamometer = Owner.GetComponent<SpringDynamometer>();

            if(springDynamometer!=null)
            {
                // A scale linked to a pulley reports no rope force here; its reading is driven
                // from the pulley instead.
                if(!springDynamometer.GetIsLinkPulley())
                {
                    Vector3 direction = Owner.GetLinkData(toObject).GetForceDirectionToLinkObject();//这个方向和owner到mechanicobject的方向一致
                    result = springDynamometer.GetSpringForce()*direction;
                }
            }

            return result;
        }
        /// <summary>
        /// 计算最终的受力
        /// </summary>
        internal override void CalculateFinalForce()
        {
            SpringDynamometer springDynamometer = Owner.GetComponent<SpringDynamometer>();
            
            if(springDynamometer!=null)
            {
                //定滑轮仍然是1根绳 弹簧秤拉下去 物体上升 弹簧秤上升 滑轮也上升 绳子也要上升 最后物体上升
                Vector3 balanceForce = Vector3.zero ;
                MechanicObject linkObj = springDynamometer.GetHookLinkObject();
                if(linkObj!=null)
                {
                   PulleyBase pulley = linkObj.GetComponent<PulleyBase>();
                    linkObj.GetForceAnalysis();
                  // Without a PulleyBase on the hooked object, the deformation is left as it was.
                  if(pulley!=null)//钩子栓在滑轮上
                    {
                    
                        balanceForce = pulley.GetBalanceForce();
                        springDynamometer.SetDeformationByForce(balanceForce);
                    }

                }

            }

            // The reset and the finish notice run on every call, with or without a scale or a
            // hooked object.
            ResetFinalForce();
            Owner.CalculateFinalForceFinish();
        }

    }
}
