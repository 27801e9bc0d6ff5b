/*
 * Base for processors tied to one ReactionOwner; Close drops that reference, so a closed processor
 * no longer reaches its owner.
 */
namespace RalvoRo.ChemistryContainer
{
    /*基础处理对象 所有处理器道具的基类*/
    abstract class BaseProcessor
    {
        /*所有者*/
        protected ReactionOwner owner;
        /*构造函数*/
        public BaseProcessor(ReactionOwner owner) { this.owner = owner; }


        /// <summary> 
        /// 析构 
        /// </summary> 
        public virtual void Close()
        {
            owner = null;
        }
    }
}
