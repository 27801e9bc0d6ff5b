/*
 * Base for skin suites that write sprite assets into definition objects by reflection. UpdateData
 * records a force flag and calls the subclass's OnApply, which calls RegisterAsSkin for each
 * member by name; the name resolves to a property, or else to a field. With the flag set, a member
 * that is still null receives the skin's value. With it cleared, the member's current value, or a
 * new empty AssetSprite if it is null, is written back through the same member. The flag is shared
 * state read during OnApply, so it must be set before OnApply runs.
 */
using System;
using System.Reflection;
using JetBrains.Annotations;
using MeldeLor.UI.Skin.Core;
using UnityEngine;

namespace UICommon._3dpControl
{
    public abstract class SkinSuiteBase : ISkinSuite
    {
        //是否强制替换皮肤
        private bool _isForceUpdate = true; 

        //默认标示
        public abstract string DefaultIdentifier { get; set; }

        /// <summary>A message the suite keeps from its last apply (146's suite clears it as it starts).</summary>
        protected string messageString = string.Empty;

        protected abstract void OnApply(GameObject target);

        /// <summary>
        /// An empty array is rejected in the same way as null.
        /// </summary>
        protected void RegisterAsSkin(GameObject[] targetList, [NotNull] SkinSuiteBase skinSuiteBase)
        {
            if (targetList == null || targetList.Length == 0)
            {
                throw new ArgumentNullException("targetList");
            }

            foreach (var control in targetList)
            {
                RegisterAsSkin(control, skinSuiteBase);
            }
        }

        protected void RegisterAsSkin(GameObject target, [NotNull] SkinSuiteBase skinSuiteBase)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (skinSuiteBase == null)
            {
                throw new ArgumentNullException("skinSuiteBase");
            }

            // Hands this suite's current mode to the nested suite, so the nested suite runs forced
            // or unforced just like the suite calling it.
            skinSuiteBase.UpdateData(target, _isForceUpdate);
        }

        /// <summary>
        /// 检查定义数据
        /// 检查属性和类型
        /// </summary>
        protected void RegisterAsSkin(object definitionTarget, string assetSpriteName, NAssetsDatabase.AssetSprite value)
        {
            if (definitionTarget == null)
            {
                throw new ArgumentNullException("definitionTarget");
            }

            if (string.IsNullOrEmpty(assetSpriteName))
            {
                throw new ArgumentNullException("assetSpriteName");
            }

            // Resolution throws NotSupportedException when the name matches neither a public
            // property nor a public field, because GetProperty and GetField called with only a
            // name search public members.
            switch (GetMemberType(definitionTarget, assetSpriteName))
            {
                case MemberTypes.Property:
                    RegisterPropertype(definitionTarget, assetSpriteName, value);
                    break;
                case MemberTypes.Field:
                    RegisterFieldType(definitionTarget, assetSpriteName, value);
                    break;
                default:
                    break;
            }
        }

        public void UpdateData(GameObject target, bool isForceUpdate = true)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            _isForceUpdate = isForceUpdate;
            OnApply(target);
        }

        public void Apply(GameObject target)
        {
            // Unforced, so members are only written back with the values they already hold.
            UpdateData(target, false);
        }

        public void ApplyNewSkin(GameObject target)
        {
            // Runs OnApply twice. The first pass is forced and fills null members with skin
            // values; the second is unforced and writes each member's value back, so a property's
            // setter runs again on the value it now holds.
            UpdateData(target);
            Apply(target);
        }

        public void Apply(GameObject target, NAssetsDatabase.AssetSprite targetAssetSprite, NAssetsDatabase.AssetSprite newValue)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (targetAssetSprite == null)
            {
                throw new ArgumentNullException("targetAssetSprite");
            }

            if (newValue == null)
            {
                throw new ArgumentNullException("newValue");
            }

            // Passes the new value's pack identifier, asset, category, style and LOD to the
            // existing asset's Apply instead of swapping the reference, so the member keeps the
            // same object.
            targetAssetSprite.Apply(newValue.PackIdentifier, newValue.Asset, newValue.Category, (NAssetsDatabase.ResStyle)newValue.Style, (NAssetsDatabase.LODLevel)newValue.LodValue);
        }

        private MemberTypes GetMemberType(object definitionTarget, string assetSpriteName)
        {
            // Property is the default, so it wins when a property and a field share the name.
            var memberTypes = MemberTypes.Property;
            var type = definitionTarget.GetType();

            //检查属性是否存在
            var pi = type.GetProperty(assetSpriteName);
            if (pi == null)
            {
                //检查字段是否存在
                var fi = type.GetField(assetSpriteName);
                if (fi != null)
                {
                    memberTypes = MemberTypes.Field;
                }
                else
                {
                    throw new NotSupportedException(string.Format("在{0}中无法找到{1}，请检查是否错误", definitionTarget, assetSpriteName));
                }
            }

            return memberTypes;
        }

        private void RegisterFieldType(object definitionTarget, string assetSpriteName, NAssetsDatabase.AssetSprite value)
        {
            var type = definitionTarget.GetType();
            
            var fi = type.GetField(assetSpriteName);
            if (fi == null)
            {
                return;
            }
            
            // A non-null value of another type makes this cast throw InvalidCastException.
            var orignValue = (NAssetsDatabase.AssetSprite)fi.GetValue(definitionTarget);
            
            if (_isForceUpdate == true)
            {
                // Example: when forced and the field is null, the field becomes value; when forced
                // and an asset is already there, nothing changes.
                ApplySkinData(definitionTarget, value, fi, MemberTypes.Field, ref orignValue);
            }
            else
            {
                ForceExcuteSet(definitionTarget, fi, MemberTypes.Field, ref orignValue);
            }
        }

        private void RegisterPropertype(object definitionTarget, string assetSpriteName, NAssetsDatabase.AssetSprite value)
        {
            var type = definitionTarget.GetType();

            var pi = type.GetProperty(assetSpriteName);
            if (pi == null)
            {
                return;
            }

            var orignValue = (NAssetsDatabase.AssetSprite)pi.GetValue(definitionTarget, null);
            if (_isForceUpdate == true)
            {
                ApplySkinData(definitionTarget, value, pi, MemberTypes.Property,ref orignValue);
            }
            else
            {
                ForceExcuteSet(definitionTarget, pi, MemberTypes.Property,ref orignValue);
            }
        }

        /// <summary>
        /// 强制执行属性
        /// </summary>
        private void ForceExcuteSet(object definitionTarget, MemberInfo memberInfo, MemberTypes memberTypes,ref NAssetsDatabase.AssetSprite orignValue)
        {
            // An unforced pass never leaves the member null, and the ref parameter also hands the
            // new instance back to the caller's local.
            if (orignValue == null)
            {
                orignValue = new NAssetsDatabase.AssetSprite();
            }
            
            switch (memberTypes)
            {
                case MemberTypes.Property:
                    ((PropertyInfo)memberInfo).SetValue(definitionTarget, orignValue, null);
                    break;
                case MemberTypes.Field:
                    ((FieldInfo)memberInfo).SetValue(definitionTarget, orignValue);
                    break;
            }
        }

        /// <summary>
        /// 执行属性
        /// </summary>
        private void ApplySkinData(object definitionTarget, NAssetsDatabase.AssetSprite skinValue, MemberInfo memberInfo, MemberTypes memberTypes, ref NAssetsDatabase.AssetSprite orignValue)
        {
            // Only empty members are filled, so a forced pass never overwrites an asset that is
            // already assigned.
            if (orignValue == null)
            {
                switch (memberTypes)
                {
                    case MemberTypes.Property:
                        ((PropertyInfo)memberInfo).SetValue(definitionTarget, skinValue, null);
                        break;
                    case MemberTypes.Field:
                        ((FieldInfo)memberInfo).SetValue(definitionTarget, skinValue);
                        break;
                }
            }
        }
    }
}
