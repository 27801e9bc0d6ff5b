/*
 * Stores a highlight flag and a highlight color as inspector-serialized fields; the virtual
 * accessors only read or assign them, so any visible effect has to come from a subclass that
 * overrides them.
 */
using UnityEngine;
namespace VoxTerrainLogic
{
    public class DefaultHighlightEffect : MonoBehaviour
    {
        [SerializeField]
        private bool highlighted;


        [SerializeField]
        protected Color color = Color.white;

        // 获取高亮状态
        public virtual bool GetHighlighted()
        {
            return highlighted;
        }

        // 设置高亮状态
        public virtual void SetHighlighted(bool highlighted)
        {
            this.highlighted = highlighted;
        }

        // 设置高亮颜色
        public virtual void SetColor(Color color)
        {
            this.color = color;
        }
    }
}
