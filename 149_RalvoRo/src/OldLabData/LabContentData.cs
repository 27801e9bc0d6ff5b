/*
 * Fills one rich-text content item from a LitJson object: its text, its content type read as an
 * int and cast to the enum, and, when present, a nested transform2D block with an optional
 * transInfo sub-block. Each value is passed by ref to OldLabDataAccessor.SetData together with its
 * JSON key name.
 */
using UnityEngine;
namespace OldLabData
{
    // 富文本内容数据
    public class LabContentData
    {
        public ContentType type;//ContentType
        public string ContentText = "";
        /// <summary>
        /// This is a struct field, not a property, so the ref arguments below reach straight into
        /// the copy held by this object.
        /// </summary>
        public Transform2DInfo transform2D;

        public virtual void SetJsonData(LitJson.JsonData jsonData)
        {
            OldLabDataAccessor.SetData(jsonData, ref this.ContentText, "ContentText");

            int enumValue = 0;
            // enumValue starts at 0. The cast on the next line does not check range, so any int
            // read becomes a ContentType value even if no member has it.
            OldLabDataAccessor.SetData(jsonData, ref enumValue, "type");
            type = (ContentType)enumValue;

            string key = "transform2D";
            // Without a transform2D key, transform2D keeps its previous values, which are all
            // zeros on a new object.
            if (jsonData.ContainsKey(key))
            {
                LitJson.JsonData transform2Dj = jsonData[key];

                string key2 = "transInfo";
                // Anchors, size and pivot below are still read when transInfo is absent.
                if (transform2Dj.ContainsKey(key2))
                {
                    LitJson.JsonData transInfoj = transform2Dj[key2];
                    // Rotation is read as the four quaternion components RotateX to RotateW.
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.PositionX, "PositionX");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.PositionY, "PositionY");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.PositionZ, "PositionZ");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.RotateX, "RotateX");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.RotateY, "RotateY");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.RotateZ, "RotateZ");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.RotateW, "RotateW");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.ScaleX, "ScaleX");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.ScaleY, "ScaleY");
                    OldLabDataAccessor.SetData(transInfoj, ref transform2D.transInfo.ScaleZ, "ScaleZ");
                }
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.AnchorsMaxX, "AnchorsMaxX");
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.AnchorsMaxY, "AnchorsMaxY");
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.AnchorsMinX, "AnchorsMinX");
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.AnchorsMinY, "AnchorsMinY");
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.Height, "Height");
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.Width, "Width");
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.PivotX, "PivotX");
                OldLabDataAccessor.SetData(transform2Dj, ref transform2D.PivotY, "PivotY");

            }
        }
    }
}
