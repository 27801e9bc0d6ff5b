/*
 * Passes subpart colour modifier data through unchanged as its own load result. LoadInfo hands
 * InputData straight to Finish, with no loading step in between.
 */
using System;

namespace HDAvatarEditer
{
   /// <summary>
    /// 加载挂件颜色。
    /// 鞋子，帽子，上衣，裤子
    /// </summary>
    public class LoaderSubpartColorProxy : LoaderProxyBase<ModifierDataSubpartColor,ModifierDataSubpartColor>,ILoaderProxy
    {
        public LoaderSubpartColorProxy()
            : base()
        { }
        //实现构造函数
        public LoaderSubpartColorProxy(CharacterBase InOwner,  ModifierDataSubpartColor inputData, Action OnLoadFinish)
            : base(InOwner,inputData,OnLoadFinish)
        {

        }

      

        public void LoadInfo()
        {
             Finish(InputData);
        }

       

       

    }
}
