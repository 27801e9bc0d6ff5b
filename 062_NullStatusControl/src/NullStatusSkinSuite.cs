/*
 * Skin suite registered for NullStatusControl. When applied, it gives the Icon child an image skin
 * carrying this suite's identifier and the icon asset from SkinDefine, and gives the Button child
 * a default button skin.
 */
namespace NullStatusControl
{
    using Autofac;
    using MeldeLor.UI; 
    using UICommon._3dpControl;
    using UnityEngine;
    using SkinSuite = UICommon._3dpControl.SkinSuiteBase;

	[Register(typeof(SkinSuite), typeof(NullStatusControl))]
	public class NullStatusSkinSuite : SkinSuite
	{
		public override string DefaultIdentifier { get;set;} = "386bd359-d2fa-4b9c-965b-8126e7095ec4";
		
		
		public NullStatusSkinDefine SkinDefine { get; set; } = new NullStatusSkinDefine();
		
		protected override void OnApply(GameObject target)
		{
			// Transform.Find returns null when a child is missing, so the target needs both Icon
			// and Button children.
			var icon = target.transform.Find("Icon").gameObject;
			RegisterAsSkin(icon, new ImageControl.ImageSkinSuite(){
				DefaultIdentifier = this.DefaultIdentifier,
				ImageSkinDefine = { AssetName = this.SkinDefine.Icon }
			});
			var button = target.transform.Find("Button").gameObject;
			RegisterAsSkin(button, new UnityButton.UnityButtonSkinSuite());
		}
	}
}
