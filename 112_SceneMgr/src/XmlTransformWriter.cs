using UnityEngine;

namespace SceneMgr
{
    /// <summary>
    /// Transform写入
    /// </summary>
    class XmlTransformWriter : XmlComponentDataWriter
    {
        float[] pos = new float[3];  //位置
        float[] ros = new float[4];  //旋转
        float[] scale = new float[3]; //缩放

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="transform">场景对象transform组件</param>
        public XmlTransformWriter(Transform transform, System.Xml.XmlDocument doc)
            : base(transform, doc)
        {
            //坐标
            Vector3 p = transform.position;
            // Saves world position and rotation and lossyScale; the reader reverses this by
            // detaching from the parent while applying scale.
            pos = new float[] { p.x, p.y, p.z };

            //旋转
            Quaternion q = transform.rotation;
            ros = new float[] { q.x, q.y, q.z, q.w };

            //缩放
            Vector3 s = transform.lossyScale;
            scale = new float[] { s.x, s.y, s.z };

            // Floats are formatted with the invariant culture, so the file must be read with
            // the invariant culture's decimal separator.
            string posString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", pos[0], pos[1], pos[2]);
            string rotString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", ros[0], ros[1], ros[2], ros[3]);
            string scaleString = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", scale[0], scale[1], scale[2]);

            element.SetAttribute("type", "transform");
            element.SetAttribute("position", posString);
            element.SetAttribute("rotation", rotString);
            element.SetAttribute("scale", scaleString);
        }
    }
}
