/*
 * Reads container geometry from LitJson data. ContainerShape holds up to three ShapeData parts,
 * and each part carries a shape type plus radius, minimum radius and height. Any key missing from
 * the JSON leaves its field at the default: 0 for numbers, null for a part.
 */
using RalvoRo.ChemistryContainer;
using System;

using LitJson;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// 容器形状 半径 高度
    /// </summary>
    internal class ShapeData
    {
        private const string Key_RADIUS = "Radius";
        private const string Key_MINRADIUS = "MinRadius";
        private const string Key_HIGH = "High";
        public const string Key_TYPE = "ShapeType";

        /// <summary>
        /// 形状类型
        /// </summary>
        public ContainerShapeType ShapeType;
        public double Radius;
        public double High;
        public double MinRadius;

        public void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey(Key_RADIUS))
            {
                // The explicit double conversion of LitJson's JsonData is used for every number.
                Radius = (double)jsonDatas[Key_RADIUS];
            }
            if(jsonDatas.ContainsKey(Key_MINRADIUS))
            {
                MinRadius = (double)jsonDatas[Key_MINRADIUS];
            }
            if (jsonDatas.ContainsKey(Key_HIGH))
            {
                High = (double)jsonDatas[Key_HIGH];
            }
            if (jsonDatas.ContainsKey(Key_TYPE))
            {
                // The type is parsed by enum name from the JSON text; a name that is not a
                // ContainerShapeType member makes Enum.Parse throw.
                ShapeType = (ContainerShapeType)Enum.Parse(typeof(ContainerShapeType), jsonDatas[Key_TYPE].ToString());
            }
        }

  
    }
    /// <summary>
    /// 目前器皿形状是 圆柱体 3段四棱台
    /// </summary>
    internal class ContainerShape
    {
        private const string Key_FIRST = "FirstPart";
        private const string Key_SECOND = "SecondPart";
        public const string Key_THIRD = "ThirdPart";
        public ShapeData FirstPart;
        public ShapeData SecondPart;
        public ShapeData ThirdPart;

        /// <summary>
        /// Parsing happens at once in the constructor, so the object is ready to use after
        /// construction.
        /// </summary>
        public ContainerShape(JsonData jsonDatas)
        {
            SetJsonData(jsonDatas);
        }

       
        public void SetJsonData(JsonData jsonDatas)
        {
            // Each part gets its own new ShapeData. Missing sections stay null, so code that reads
            // the parts has to allow for absent second or third parts.
            if (jsonDatas.ContainsKey(Key_FIRST))
            {
                var jsonData = jsonDatas[Key_FIRST];
                ShapeData data = new ShapeData();
                data.SetJsonData(jsonData);
                FirstPart = data;
            }
            if (jsonDatas.ContainsKey(Key_SECOND))
            {
                var jsonData = jsonDatas[Key_SECOND];
                ShapeData data = new ShapeData();
                data.SetJsonData(jsonData);
                SecondPart = data;
            }

            if (jsonDatas.ContainsKey(Key_THIRD))
            {
                var jsonData = jsonDatas[Key_THIRD];
                ShapeData data = new ShapeData();                
                data.SetJsonData(jsonData);
                ThirdPart = data;
            }
        }
    }
}
