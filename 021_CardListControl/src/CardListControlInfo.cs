/*
 * Catalog entry for the card list, listed as stateful; its type key is the CardListControl class
 * name, and its thumbnail is the one loaded under the image control key.
 */
using Autofac;
using Common;
using UnityEngine;

namespace CardListControl
{
	[ControlCatalog(Type = ControlCatalogAttribute.CatalogType.Stateful)]
	[Register(typeof(IControlInfo), nameof(CardListControlInfo))]
	public class CardListControlInfo : IControlInfo
	{
		public const string ControlType = nameof(CardListControl);

		public string Type => ControlType;

		public Texture2D ThumbnailTexture => ResourceLoader.GetThumbnail("ImageControl");
		public string Tooltip => "卡片列表控件";
		public string ControlName => "卡片列表";
	}
}
