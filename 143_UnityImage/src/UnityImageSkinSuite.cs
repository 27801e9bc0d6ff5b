/*
 * Supplies the default skin for UnityImage. On apply, it builds an AssetBundle sprite reference
 * from DefaultIdentifier and AssetName and registers it as the skinnable value of the ImageSource
 * property.
 */
using UnityEngine;	// 使用Unity3D
using UICommon._3dpControl; // 使用UICommon
using Common._3dpControl; // Common
using NAssetsDatabase;
using Autofac;

namespace UnityImage
{
	/// <summary>
	/// 这是一个随意创建的示例皮肤
	/// 如果您要创建自己的皮肤，也可以按照这里的格式复制一份。
	/// </summary>
	[Register(typeof(SkinSuiteBase), typeof(UnityImage))]
	public class UnityImageSkinSuite : SkinSuiteBase
	{
		// 默认皮肤的UUID
		public override string DefaultIdentifier { get; set; } = "6b87b9f1-16ff-4080-8ca6-fd2246563e5c";

		// 背景图片资源名称。
		public string AssetName = "图片_单选框_示例";

        /// <summary>
        /// 应用时调用这个方法
        /// </summary>
        /// <param name="target"></param>
        protected override void OnApply(GameObject target)
		{
            // Expects the target to already carry a UnityImage component.
            UnityImage ui = target.GetComponent<UnityImage>();
            // DefaultIdentifier is used as the pack identifier, so overriding it points the
            // default image at a different pack.
            AssetSprite assetSprite = new AssetSprite()
            {
                PackIdentifier = DefaultIdentifier,
                Asset = AssetName,
                Category = Category.AssetBundle
            };
            // 注册可用于皮肤的键。
            // 这样用户可以根据自己的需要创建皮肤值
            RegisterAsSkin(ui, "ImageSource", assetSprite);  
        }
	}
}
