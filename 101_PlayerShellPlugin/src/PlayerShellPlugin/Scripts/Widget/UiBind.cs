/*
 * Fills fields of a MonoBehaviour from a child hierarchy by reflection. AutoSetField scans the
 * behaviour's instance fields and reads each one's TransformSearchAttribute through GetAttribute.
 * It then finds the named child under bindGo and stores that child's component of the field's
 * type. A field that fails any step keeps its current value, and a missing node or component is
 * logged as a warning.
 */
using System.Reflection;
using System.Linq;
using UnityEngine;
using PlayerShellPlugin.Common;

namespace PlayerShellPlugin.Scripts.Widget
{

    /// <summary>
    /// 连线预制体初始化绑定脚本保存在预制体上
    /// </summary>
    public static class UiBind
    {
        /// <summary>
        /// 自动生成子控件的引用
        /// </summary>
        public static void AutoSetField(this MonoBehaviour behaviour, Transform bindGo)
        {
            var classType = behaviour.GetType();   //目前C#脚本的Type
            // GetFields returns the private fields of the runtime type only, not private fields
            // declared on base classes.
            var fs = classType.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);//目前C#脚本的所有变量

            foreach (var f in fs)
            {
                if (string.IsNullOrEmpty(f.FieldType.FullName)) continue;  //判断变量属性类型是否为空
                TransformSearchAttribute attribute = GetAttribute<TransformSearchAttribute>(f) as TransformSearchAttribute;  //获取变量添加的变量,判断为类型转换索引的子控件查找属性
                if (attribute == null) continue;  //不为 类型转换索引的子控件查找属性
                // The field type's full name must contain PackageName: a UnityEngine.UI.Text field
                // with the one-argument attribute ("UnityEngine") passes, while a field typed
                // outside that namespace is skipped without a warning.
                if (string.IsNullOrEmpty(attribute.PackageName) || !f.FieldType.FullName.Contains(attribute.PackageName))
                    continue;

                // Transform.Find takes a slash-separated path relative to bindGo, for example
                // "Panel/Title".
                var transform = bindGo.Find(attribute.NamePath);
                if (transform == null)
                {
                    PlayerShellPlugin.Common.Log.PlayerLogger.LogWarning("自动设置节点失败:" + attribute.NamePath);
                    continue;
                }
                var childComponent = transform.GetComponent(f.FieldType);
                if (childComponent == null)
                {
                    PlayerShellPlugin.Common.Log.PlayerLogger.LogWarning("节点没有对应组件:" + f.FieldType + ",name:" + f.Name + ",path:" + attribute.NamePath);
                    continue;
                }
                f.SetValue(behaviour, childComponent);
            }
        }

        /// <summary>
        /// 获取变量添加的属性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="info"></param>
        /// <returns></returns>
        static object GetAttribute<T>(FieldInfo info) where T : class
        {
            // With inherit set to false, only attributes declared directly on the field count; the
            // first match is returned, or null when there is none.
            var customAttributes = info.GetCustomAttributes(typeof(T), false); //获取FieldInfo的 自定义属性列表 转换到object[]
            if (customAttributes.Length > 0)  //类型不为空
            {
                T match = customAttributes.ToList().Find(a => a is T) as T; //返回与类型T匹配项在object[]类型列表
                return match;
            }   
            return null;  //无匹配的
        }

    }

}
