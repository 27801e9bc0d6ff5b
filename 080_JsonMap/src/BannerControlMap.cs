/*
 * Applies a JSON object to an existing BannerControl after the shared ControlMap pass. The
 * pagination, thumbnail view and sprite list are filled in place by their own maps, and the three
 * layout enums and the loop flag are set directly. OnDeserialized is then called on non-3dp
 * controls.
 */
using Common._3dpControl;
using SimpleJSON;
using System;
using Autofac;
using BannerControl;
using static MeldeLor.UI.Banner;

namespace JsonMap
{
    [RegisterAttribute(typeof(IMap), typeof(BannerControl.BannerControl))]
    public class BannerControlMap : ControlMap
    {
        #region IMap

        public const string PaginationControl = "PaginationControl";
        public const string ThumbviewControl = "ThumbviewControl";
        public const string ListSprites = "ListSprites";
        public const string BannerMultilPageType = "BannerMultilPageType";
        public const string WindowType = "WindowType";
        public const string AxisType = "AxisType";
        public const string LoopBanner = "LoopBanner";

        public override object PopulateObject(object obj, JSONNode jsonNode)
        {
            base.PopulateObject(obj, jsonNode);

            if (jsonNode.Tag != JSONNodeType.Object || obj == null) return obj;
            BannerControl.BannerControl bannerControl = obj as BannerControl.BannerControl;
            JSONObject jO = (JSONObject)jsonNode;
            if (jO.HasKey(PaginationControl)) new PaginationControlMap().PopulateObject(bannerControl.PaginationControl, jO[PaginationControl]);
            if (jO.HasKey(ThumbviewControl)) new ThumbviewControlMap().PopulateObject(bannerControl.ThumbviewControl, jO[ThumbviewControl]);
            // AssetGroupSpriteMap fills ListSprites in place; as with the other parts, the map's
            // result is discarded, so the list object must already exist.
            if (jO.HasKey(ListSprites)) new AssetGroupSpriteMap().PopulateObject(bannerControl.ListSprites, jO[ListSprites]);
            // Each enum value is parsed from the node's string form, so the JSON must hold a
            // member name or a numeric string; WindowType resolves to BannerWindowType through the
            // using static import of the Banner type's nested types.
            if (jO.HasKey(BannerMultilPageType)) bannerControl.BannerMultilPageType = (MeldeLor.UI.Banner.BannerMultilPageType)Enum.Parse(typeof(MeldeLor.UI.Banner.BannerMultilPageType), jO[BannerMultilPageType].Value);
            if (jO.HasKey(WindowType)) bannerControl.WindowType = (BannerWindowType)Enum.Parse(typeof(BannerWindowType), jO[WindowType].Value);
            if (jO.HasKey(AxisType)) bannerControl.AxisType = (MeldeLor.UI.AxisType)Enum.Parse(typeof(MeldeLor.UI.AxisType), jO[AxisType].Value);
            if (jO.HasKey(LoopBanner)) bannerControl.LoopBanner = jO[LoopBanner].AsBool;

            Common._3dpControl.Control control =  obj as Common._3dpControl.Control;
            if (control != null && !control.Is3dpControl) control.OnDeserialized();
            return obj;
        }

        #endregion
    }
}
