/*
 * Turns a configured container shape and a channel height into a volume, a fill level or a liquid
 * height. Each public method first passes the shape and height to GetShapeType. It checks the
 * parts, picks one GeometryShapeType and fills an ordered parameter array. The type and array then
 * go to one of three switch dispatchers, which call ShapeGroupVolume, ShapeGroupHeight or
 * MathFormular. Each array index means something different for each type, so GetShapeType and
 * every dispatcher must keep the same index order. Configuration problems are logged and end as a
 * result of 0.
 */
using System;

namespace RalvoRo.ChemistryContainer
{
    /// <summary>
    /// Has only static members, and keeps no state beyond the two shared helper instances declared
    /// further down.
    /// </summary>
    class CalculateVolume
    {
        /// <summary>
        /// Returns the volume of the whole geometry that GetShapeType selects for the channel
        /// height high, at angle radian. A null shape returns 0 without a log entry, unlike the two
        /// level methods below. Any other rejected configuration is logged inside GetShapeType and
        /// also ends as 0, through the Invalid case.
        /// </summary>
        public static double GetVolumeByShape(ContainerShape GeometryShape, double high, double radian)
        {
            if (null == GeometryShape) return 0;

            double[] parameter;
            // parameters stays null when type is Invalid. The Invalid case in each dispatcher
            // never indexes the array, so this path returns 0 instead of throwing.
            var type = GetShapeType(GeometryShape, high, out parameter);

            return GetVolumeByGeometryShape(type, parameter, radian);
        }

        /// <summary>
        /// Returns what ShapeGroupHeight computes from a liquid volume for the selected geometry.
        /// GetLiquidHeightByShape multiplies this result by the bounding height, so it is used as a
        /// fraction of that height. A volume of 0 or less gives 0.
        /// </summary>
        public static double GetLevelByShape(ContainerShape GeometryShape, double volume, double high, double radian)
        {
            if (null == GeometryShape)
            {
                Logger.ErrorLog(" 形状未配置");
                return 0;
            }

            double[] parameter;
            var type = GetShapeType(GeometryShape, high, out parameter);

            return GetLevelByGeometryShape(type, parameter, volume, radian);
        }

        /// <summary>
        /// Liquid height is the level fraction times the bounding height, both computed from the
        /// same type and parameters. Example: a level of 0.25 in a shape whose GetAABBHeight result
        /// is 80 gives 20. GetShapeAABBHeightByGeometryShape has no ICylinder case. A single
        /// cylinder with channel height 0 therefore gives 0 here, whatever the volume.
        /// </summary>
        public static double GetLiquidHeightByShape(ContainerShape GeometryShape, double volume, double high, double radian)
        {   
            if (null == GeometryShape)
            {
                Logger.ErrorLog(" 形状未配置");
                return 0;
            }

            double[] parameter;
            var type = GetShapeType(GeometryShape, high, out parameter);
           
            //通过体积计算当前液面高度 百分数
            var percent = GetLevelByGeometryShape(type, parameter, volume, radian);
            //通过参数计算当前液面高度
            var totalHeight = GetShapeAABBHeightByGeometryShape(type, parameter, radian);
           
            return percent * totalHeight;
        }

        /// <summary>
        /// Computes the height of the shape's axis-aligned bounding box at angle radian. Each case
        /// passes MathFormular.GetAABBHeight one radius and the stacked height of the parts. It
        /// reads them from the index positions GetShapeType filled for that type. ICylinder has no
        /// case and leaves 0.
        /// </summary>
        static double GetShapeAABBHeightByGeometryShape(GeometryShapeType type, double[] parameters, double radian)
        {
            double height = 0;  
            switch (type)
            {
                // An Invalid type is logged and leaves 0, and its null parameters array is never
                // read.
                case GeometryShapeType.Invalid:
                    {
                        Logger.ErrorLog("组合图形无效");
                        break;
                    }
                case GeometryShapeType.Cylinder:
                    {
                        //测试发现用于计算半径的是 parameters[0] 即 parameters[radius]
                        height = MathFormular.GetAABBHeight(parameters[0], parameters[1], radian);
                        break;
                    }
                case GeometryShapeType.IRoundTable:
                    {
                        height = MathFormular.GetAABBHeight(parameters[0], parameters[1], radian);
                        break;
                    }
                case GeometryShapeType.Cone:
                    {
                        height = MathFormular.GetAABBHeight(parameters[0], parameters[1], radian);
                        break;
                    }
                case GeometryShapeType.ICone:
                    {
                        height = MathFormular.GetAABBHeight(parameters[0], parameters[1], radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTable:
                    {
                        // The array is {r1, H1, r2, H2}. Index 2, the round-table radius, is
                        // passed as the radius, and the two part heights are summed.
                        height = MathFormular.GetAABBHeight(parameters[2], parameters[1] + parameters[3], radian);
                        break;
                    }
                case GeometryShapeType.RoundTableCylinder:
                    {
                        // For RoundTableCylinder the array is {r1, H2, r2, H3}. Indices 1 and 3
                        // hold the round-table and upper-cylinder heights, not the first
                        // cylinder's height.
                        height = MathFormular.GetAABBHeight(parameters[2], parameters[1] + parameters[3], radian);
                        break;
                    }
                case GeometryShapeType.CylinderSphere:
                    {
                        // The array is {cylinder radius r, cylinder height H, sphere radius R}. h
                        // is the distance from the sphere centre to the plane where a circle of
                        // radius r cuts the sphere. The stack is therefore H + h + R. Example: r =
                        // 3 and R = 5 give h = 4, for a total of H + 9. GetShapeType rejects r > R
                        // for this shape, so the square root's argument stays non-negative.
                        var h = Math.Sqrt(parameters[2] * parameters[2] - parameters[0] * parameters[0]);
                        var totalHeight = parameters[1] + h + parameters[2];
                        height = MathFormular.GetAABBHeight(parameters[2], totalHeight, radian);
                        break;
                    }
                case GeometryShapeType.SphereCylinder:
                    {
                        // This is the same construction with the order {sphere radius, cylinder
                        // radius, cylinder height}, so the two radii swap index positions.
                        var h = Math.Sqrt(parameters[0] * parameters[0] - parameters[1] * parameters[1]);
                        var totalHeight = parameters[0] + h + parameters[2];
                        height = MathFormular.GetAABBHeight(parameters[0], totalHeight, radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTableCylinder:
                    {
                        // The array is {r1, H1, r2, H2, H3}, so the three heights sit at indices
                        // 1, 3 and 4.
                        height = MathFormular.GetAABBHeight(parameters[2], parameters[1] + parameters[3] + parameters[4], radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTableICone:
                    {
                        // The array is {r1, H1, r2, H2, r3, H3}. The heights are at 1, 3 and 5,
                        // and the middle part's radius is at 2.
                        height = MathFormular.GetAABBHeight(parameters[2], parameters[1] + parameters[3] + parameters[5], radian);
                        break;
                    }
                case GeometryShapeType.ConeIRoundTableCylinder:
                    {
                        // GetShapeType fills this type in reverse part order, {r3, H3, r2, H2, r1,
                        // H1}. The same indices still give the middle radius and the sum of all
                        // three heights.
                        height = MathFormular.GetAABBHeight(parameters[2], parameters[1] + parameters[3] + parameters[5], radian);
                        break;
                    }
                case GeometryShapeType.IRoundTableCylinder:
                    {
                        // Here the radius comes from index 0, the inverted round table's radius,
                        // not the cylinder's radius at index 2.
                        height = MathFormular.GetAABBHeight(parameters[0], parameters[1] + parameters[3], radian);
                        break;
                    }
                case GeometryShapeType.Sphere:
                    {
                        // The array is {cylinder radius, sphere radius}. Only the sphere radius is
                        // used, with its diameter as the height.
                        height = MathFormular.GetAABBHeight(parameters[1], 2 * parameters[1], radian);
                        break;
                    }
                case GeometryShapeType.RoundTableICone:
                    {
                        // The array is {r1, H2, r2, H3}, the same layout as RoundTableCylinder.
                        height = MathFormular.GetAABBHeight(parameters[2], parameters[1] + parameters[3], radian);
                        break;
                    }
            }
            return height;
        }

        /// <summary>
        /// These single helper instances are shared by every static call. The level and volume
        /// dispatchers only call methods on them.
        /// </summary>
        static ShapeGroupVolume shapeGroupVolume = new ShapeGroupVolume();
        static ShapeGroupHeight shapeGroupHeight = new ShapeGroupHeight();
        /// <summary>
        /// Maps the type and parameters to the matching ShapeGroupHeight method. Every type that
        /// GetShapeType can return has a case here.
        /// </summary>
        static double GetLevelByGeometryShape(GeometryShapeType type, double[] parameters, double volume, double radian)
        {
            // This check runs before the switch. A non-positive volume returns 0 even for an
            // Invalid type, and no log line is written.
            if (0 >= volume) return 0;

            double liquidLevel = 0;
            switch (type)
            {
                case GeometryShapeType.Invalid:
                    {
                        Logger.ErrorLog(" 组合图形无效");
                        break;
                    }
                case GeometryShapeType.Cylinder:
                    {
                        liquidLevel = shapeGroupHeight.GetCylinderLevel(parameters[0], parameters[1], volume, radian);
                        break;
                    }
                case GeometryShapeType.ICylinder:
                    {
                        liquidLevel = shapeGroupHeight.GetICylinderLevel(parameters[0], parameters[1], volume, radian);
                        break;
                    }
                case GeometryShapeType.Cone:
                    {
                        liquidLevel = shapeGroupHeight.GetConeLevel(parameters[0], parameters[1], volume, radian);
                        break;
                    }
                case GeometryShapeType.ICone:
                    {
                        liquidLevel = shapeGroupHeight.GetInverstedConeLevel(parameters[0], parameters[1], volume, radian);
                        break;
                    }
                case GeometryShapeType.IRoundTable:
                    {
                        // IRoundTable is the only type whose third value is the configured
                        // MinRadius.
                        liquidLevel = shapeGroupHeight.GetInverstedRoundTableLevel(parameters[0], parameters[1], parameters[2], volume, radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTable:
                    {
                        liquidLevel = shapeGroupHeight.GetCylinderAndRoundTableLevelByCylinder(parameters[0], parameters[1], parameters[2], parameters[3], volume, radian);
                        break;
                    }
                case GeometryShapeType.RoundTableCylinder:
                    {
                        // RoundTableCylinder passes on the four-value array {r1, H2, r2, H3}.
                        liquidLevel = shapeGroupHeight.GetCylinderAndRoundTableAndCylinderLevelByRoundTable(parameters[0], parameters[1], parameters[2], parameters[3], volume, radian);
                        break;
                    }
                case GeometryShapeType.CylinderSphere:
                    {
                        liquidLevel = shapeGroupHeight.GetCylinderAndSphereLevelByCylinder(parameters[0], parameters[1], parameters[2], volume, radian);
                        break;
                    }
                case GeometryShapeType.SphereCylinder:
                    {
                        liquidLevel = shapeGroupHeight.GetSphereAndCylinderLevel(parameters[0], parameters[1], parameters[2], volume, radian);
                        break;
                    }
                case GeometryShapeType.Sphere:
                    {
                        // Sphere receives {cylinder radius, sphere radius}, in that order.
                        liquidLevel = shapeGroupHeight.GetCylinderAndSphereLevelBySphere(parameters[0], parameters[1], volume, radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTableCylinder:
                    {
                        liquidLevel = shapeGroupHeight.GetCylinderAndRoundTableAndCylinderLevelByCylinder(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], volume, radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTableICone:
                    {
                        liquidLevel = shapeGroupHeight.GetCylinderAndRoundTableAndConeLevelCylinder(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], parameters[5], volume, radian);
                        break;
                    }
                case GeometryShapeType.ConeIRoundTableCylinder:
                    {
                        liquidLevel = shapeGroupHeight.GetConeAndRoundTableAndCylinderLevel(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], parameters[5], volume, radian);
                        break;
                    }
                case GeometryShapeType.IRoundTableCylinder:
                    {
                        // IRoundTableCylinder reuses the cylinder-plus-round-table routine, with
                        // the angle replaced by π − radian. For example, radian 0 becomes π, and
                        // π/2 stays π/2. The array keeps the order {r1, H1, r2, H2}, with the
                        // inverted round table first.
                        liquidLevel = shapeGroupHeight.GetCylinderAndRoundTableLevelByCylinder(parameters[0], parameters[1], parameters[2], parameters[3], volume, Math.PI - radian);
                        break;
                    }
                case GeometryShapeType.RoundTableICone:
                    {
                        liquidLevel = shapeGroupHeight.GetCylinderAndRoundTableAndConeLevelByRoundTable(parameters[0], parameters[1], parameters[2], parameters[3], volume, radian);
                        break;
                    }
            }
            return liquidLevel;
        }

        /// <summary>
        /// Maps the type and parameters to the matching ShapeGroupVolume method. ICylinder,
        /// RoundTableCylinder, Sphere and RoundTableICone can be returned by GetShapeType but have
        /// no case here. They give 0 with no log entry.
        /// </summary>
        static double GetVolumeByGeometryShape(GeometryShapeType type, double[] parameters, double radian)
        {
            double volume = 0;
            switch (type)
            {
                case GeometryShapeType.Invalid:
                    {
                        Logger.ErrorLog("组合图形无效");
                        break;
                    }
                case GeometryShapeType.Cylinder:
                    {
                        // For Cylinder, index 1 holds the channel height, which can be below the
                        // configured High.
                        volume = shapeGroupVolume.GetCylinderVolume(parameters[0], parameters[1], radian);
                        break;
                    }
                case GeometryShapeType.Cone:
                    {
                        volume = shapeGroupVolume.GetConeVolumeWithAngle(parameters[0], parameters[1], radian);
                        break;
                    }
                case GeometryShapeType.ICone:
                    {
                        volume = shapeGroupVolume.GetInvertedConeVolumeWithAngle(parameters[0], parameters[1], 0, radian);
                        break;
                    }
                case GeometryShapeType.IRoundTable:
                    {
                        volume = shapeGroupVolume.GetInvertedRoundTableVolumeWithAngle(parameters[0], parameters[1], parameters[2], radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTable:
                    {
                        volume = shapeGroupVolume.GetCylinderAndRoundTableVolume(parameters[0], parameters[1], parameters[2], parameters[3], radian);
                        break;
                    }
                case GeometryShapeType.CylinderSphere:
                    {
                        volume = shapeGroupVolume.GetCylinderAndSphereVolume(parameters[0], parameters[1], parameters[2], radian);
                        break;
                    }
                case GeometryShapeType.SphereCylinder:
                    {
                        volume = shapeGroupVolume.GetSphereAndCylinderVolume(parameters[0], parameters[1], parameters[2],  radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTableCylinder:
                    {
                        volume = shapeGroupVolume.GetCylinderAndRoundTableAndCylinderVolume(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], radian);
                        break;
                    }
                case GeometryShapeType.CylinderRoundTableICone:
                    {
                        volume = shapeGroupVolume.GetCylinderAndRoundTableAndConeVolume(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], parameters[5], radian);
                        break;
                    }
                case GeometryShapeType.ConeIRoundTableCylinder:
                    {
                        // ConeIRoundTableCylinder arrives in reversed part order, {r3, H3, r2, H2,
                        // r1, H1}, and is passed on in that order.
                        volume = shapeGroupVolume.GetConeAndInvertRoundTableAndCylinderVolume(parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], parameters[5], radian);
                        break;
                    }
                case GeometryShapeType.IRoundTableCylinder:
                    {
                        volume = shapeGroupVolume.GetInvertRoundTableAndCylinderVolume(parameters[0], parameters[1], parameters[2], parameters[3],  radian);
                        break;
                    }
            }
            return volume;
        }
#region 几何图形获取
        /// <summary>
        /// 根据图形配置，计算几何图形
        /// </summary>
        static GeometryShapeType GetShapeType(ContainerShape GeometryShape, double channelHeight, out double[] parameters)
        {
            // An out parameter must be set on every return path. Every Invalid result therefore
            // leaves parameters null.
            parameters = null;
            //判断通道高度
            if (0 > channelHeight)
            {
                // A negative channel height is rejected. A height of 0 is allowed and selects the
                // reversed forms below, such as ICylinder, Cone and ConeIRoundTableCylinder.
                Logger.ErrorLog("通道高度有误 height：{0}", channelHeight.ToString());
                return GeometryShapeType.Invalid;
            }
            if (null == GeometryShape)
            {
                Logger.ErrorLog("数据配置有误 组合形状为空");
                return GeometryShapeType.Invalid;
            }
            //判断参数是否正确 不为空 半径和高度为必要参数
            if (null != GeometryShape.FirstPart)
            {
                // Each part that is present must have a positive High and Radius. A missing part
                // is skipped here, and that absence later decides which shape is chosen.
                if (0 >= GeometryShape.FirstPart.High || 0 >= GeometryShape.FirstPart.Radius)
                {
                    Logger.ErrorLog("数据配置有误 形状1{0} 半径{1} 高度 {2}", GeometryShape.FirstPart.ShapeType.ToString(), GeometryShape.FirstPart.Radius.ToString(), GeometryShape.FirstPart.High.ToString());
                    return GeometryShapeType.Invalid;
                }
            }
            if (null != GeometryShape.SecondPart)
            {
                if (0 >= GeometryShape.SecondPart.High || 0 >= GeometryShape.SecondPart.Radius)
                {
                    Logger.ErrorLog("数据配置有误 形状2{0} 半径{1} 高度 {2}", GeometryShape.SecondPart.ShapeType.ToString(), GeometryShape.SecondPart.Radius.ToString(), GeometryShape.SecondPart.High.ToString());
                    return GeometryShapeType.Invalid;
                }
            }
            if (null != GeometryShape.ThirdPart)
            {
                if (0 >= GeometryShape.ThirdPart.High || 0 >= GeometryShape.ThirdPart.Radius)
                {
                    Logger.ErrorLog("数据配置有误 形状3{0} 半径{1} 高度 {2}", GeometryShape.ThirdPart.ShapeType.ToString(), GeometryShape.ThirdPart.Radius.ToString(), GeometryShape.ThirdPart.High.ToString());
                    return GeometryShapeType.Invalid;
                }
            }
            //由配置参数计算几何图形
            if (null != GeometryShape.FirstPart)
            {
                // Selection branches on the first part's type, then on the second and third parts.
                // Heights are matched against channelHeight either exactly or through
                // MathFormular.Approximate. The order of the tests decides which type wins when
                // more than one could match.
                if (ContainerShapeType.cylinder == GeometryShape.FirstPart.ShapeType)//圆柱
                {
                    if (null == GeometryShape.SecondPart)
                    {
                        // For a single cylinder, a channel height in (0, High] becomes the
                        // cylinder height. A height of 0 selects ICylinder with the full
                        // configured height. Example: radius 10 and High 50 with channel 30 give
                        // Cylinder {10, 30}. Channel 60 is logged and returns Invalid.
                        if (0 < channelHeight && channelHeight <= GeometryShape.FirstPart.High)
                        {
                            parameters = new double[] { GeometryShape.FirstPart.Radius, channelHeight};
                            return GeometryShapeType.Cylinder;
                        }
                        else if (0 == channelHeight)
                        {
                            parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High};
                            return GeometryShapeType.ICylinder;
                        }
                        else
                        {
                            Logger.ErrorLog("通道高度{0}不正确  配置高度{1}", channelHeight.ToString(), GeometryShape.FirstPart.High.ToString());
                            return GeometryShapeType.Invalid;
                        }

                    }
                    else if (ContainerShapeType.roundTable == GeometryShape.SecondPart.ShapeType)//圆台
                    {
                        if (null == GeometryShape.ThirdPart)
                        {
                            // Only a channel that matches the combined height of both parts is
                            // accepted for a cylinder plus round table.
                            if (MathFormular.Approximate(GeometryShape.FirstPart.High + GeometryShape.SecondPart.High, channelHeight, 5))
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High, GeometryShape.SecondPart.Radius, GeometryShape.SecondPart.High};
                                return GeometryShapeType.CylinderRoundTable;
                            }
                            else
                            {
                                Logger.ErrorLog("通道高度{0}不正确  配置高度{1}", channelHeight.ToString(), (GeometryShape.FirstPart.High + GeometryShape.SecondPart.High).ToString());
                                return GeometryShapeType.Invalid;
                            }
                        }
                        else if (ContainerShapeType.cylinder == GeometryShape.ThirdPart.ShapeType)//圆台圆柱
                        {
                            var high2 = GeometryShape.SecondPart.High + GeometryShape.ThirdPart.High;
                            // The full three-part height is tried before the upper two parts, so
                            // the full stack wins if both would match. RoundTableCylinder keeps r1
                            // at index 0 but drops H1.
                            if (MathFormular.Approximate(GeometryShape.FirstPart.High + high2, channelHeight, 5))
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High, GeometryShape.SecondPart.Radius, GeometryShape.SecondPart.High, 
                                    GeometryShape.ThirdPart.High};
                                return GeometryShapeType.CylinderRoundTableCylinder;
                            }
                            if (MathFormular.Approximate(high2, channelHeight, 5))
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.SecondPart.High, GeometryShape.SecondPart.Radius, GeometryShape.ThirdPart.High};
                                return GeometryShapeType.RoundTableCylinder;
                            }
                            else
                            {
                                Logger.ErrorLog("通道高度{0}不正确  配置高度{1} {2} {3}", channelHeight.ToString(), GeometryShape.FirstPart.High.ToString(), GeometryShape.SecondPart.High.ToString(), GeometryShape.ThirdPart.High.ToString());
                                return GeometryShapeType.Invalid;
                            }

                        }
                        else if (ContainerShapeType.invertedCone == GeometryShape.ThirdPart.ShapeType)//圆台倒圆锥
                        {
                            // A third part that is neither a cylinder nor an inverted cone falls
                            // through to the final Invalid return, with no log entry.
                            var high2 = GeometryShape.SecondPart.High + GeometryShape.ThirdPart.High;
                            if (MathFormular.Approximate(GeometryShape.FirstPart.High + high2, channelHeight, 5))
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High, GeometryShape.SecondPart.Radius, GeometryShape.SecondPart.High, 
                                    GeometryShape.ThirdPart.Radius, GeometryShape.ThirdPart.High};
                                return GeometryShapeType.CylinderRoundTableICone;
                            }
                            if (MathFormular.Approximate(high2, channelHeight, 5))
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.SecondPart.High, GeometryShape.SecondPart.Radius, GeometryShape.ThirdPart.High};
                                return GeometryShapeType.RoundTableICone;
                            }
                            // A channel height of 0 keeps all three parts but lists them in
                            // reverse order, third part first.
                            if (0 == channelHeight)
                            {
                                parameters = new double[] { GeometryShape.ThirdPart.Radius, GeometryShape.ThirdPart.High, GeometryShape.SecondPart.Radius, GeometryShape.SecondPart.High, 
                                    GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High};
                                return GeometryShapeType.ConeIRoundTableCylinder;
                            }
                            else
                            {
                                Logger.ErrorLog("通道高度{0}不正确  配置高度{1} {2} {3}", channelHeight.ToString(), GeometryShape.FirstPart.High.ToString(), GeometryShape.SecondPart.High.ToString(), GeometryShape.ThirdPart.High.ToString());
                                return GeometryShapeType.Invalid;
                            }
                        }
                    }
                    else if (ContainerShapeType.sphere == GeometryShape.SecondPart.ShapeType)//球
                    {
                        if (null == GeometryShape.ThirdPart)
                        {
                            // A cylinder wider than the sphere is rejected. This keeps R ≥ r for
                            // the square roots in GetShapeAABBHeightByGeometryShape.
                            if (GeometryShape.FirstPart.Radius > GeometryShape.SecondPart.Radius)
                            {
                                Logger.ErrorLog("数据配置有误 形状1{0}", GeometryShape.FirstPart.ShapeType.ToString());
                                return GeometryShapeType.Invalid;
                            }
                            var high2 = GeometryShape.FirstPart.High + GeometryShape.SecondPart.High;
                            // The tests run in a fixed order: an Approximate match of the full
                            // height, then an exact match of the sphere height alone, then 0, then
                            // any height strictly between the two.
                            if (MathFormular.Approximate(high2, channelHeight, 5))
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High, GeometryShape.SecondPart.Radius};
                                return GeometryShapeType.CylinderSphere;
                            }
                            if (GeometryShape.SecondPart.High == channelHeight)
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.SecondPart.Radius};
                                return GeometryShapeType.Sphere;
                            }
                            if (0 == channelHeight)
                            {
                                parameters = new double[] { GeometryShape.SecondPart.Radius, GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High};
                                return GeometryShapeType.SphereCylinder;
                            }
                            // A channel strictly between the sphere height and the full height
                            // keeps the composite type. Its length above the sphere height replaces
                            // the cylinder height in index 1.
                            if (GeometryShape.SecondPart.High < channelHeight && channelHeight < high2)
                            {
                                // Example: H1 = 40, H2 = 20 and channel 50 give {r1, 30, r2}.
                                parameters = new double[] { GeometryShape.FirstPart.Radius, channelHeight - GeometryShape.SecondPart.High, GeometryShape.SecondPart.Radius};
                                return GeometryShapeType.CylinderSphere;
                            }
                            else
                            {
                                Logger.ErrorLog("通道高度{0}不正确  配置高度{1} {2}", channelHeight.ToString(), GeometryShape.FirstPart.High.ToString(), GeometryShape.SecondPart.High.ToString());
                                return GeometryShapeType.Invalid;
                            }
                        }

                    }
                }
                else if (ContainerShapeType.invertedRoundTable == GeometryShape.FirstPart.ShapeType)//倒圆台
                {
                    if (null == GeometryShape.SecondPart)
                    {
                        // A lone inverted round table needs an exact match of its height, and its
                        // MinRadius becomes the third parameter.
                        if (GeometryShape.FirstPart.High == channelHeight)
                        {
                            parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High, GeometryShape.FirstPart.MinRadius};
                            return GeometryShapeType.IRoundTable;
                        }
                        else
                        {
                            Logger.ErrorLog("通道高度{0}不正确 配置高度{1}", channelHeight.ToString(), GeometryShape.FirstPart.High.ToString());
                            return GeometryShapeType.Invalid;
                        }
                    }
                    else if (ContainerShapeType.cylinder == GeometryShape.SecondPart.ShapeType)//倒圆台和圆柱
                    {
                        // A third part, or a channel height that fails both tests below, falls
                        // through to the final Invalid return with no log entry.
                        if (null == GeometryShape.ThirdPart)
                        {
                            if (MathFormular.Approximate(GeometryShape.FirstPart.High + GeometryShape.SecondPart.High, channelHeight, 5))
                            {
                                parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High, GeometryShape.SecondPart.Radius, GeometryShape.SecondPart.High};
                                return GeometryShapeType.IRoundTableCylinder;
                            }
                            if (0 == channelHeight)
                            {
                                // With a channel height of 0 the two parts swap places, and the
                                // shape is treated as CylinderRoundTable {r2, H2, r1, H1}.
                                parameters = new double[] { GeometryShape.SecondPart.Radius, GeometryShape.SecondPart.High, GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High};
                                return GeometryShapeType.CylinderRoundTable;
                            }
                        }
                    }
                }
                else if (ContainerShapeType.invertedCone == GeometryShape.FirstPart.ShapeType)//倒圆锥
                {
                    if (null == GeometryShape.SecondPart)
                    {
                        // For a lone inverted cone, an exact height match gives ICone and 0 gives
                        // Cone. Both use {radius, height}.
                        if (GeometryShape.FirstPart.High == channelHeight)
                        {
                            parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High};
                            return GeometryShapeType.ICone;
                        }
                        if (0 == channelHeight)
                        {
                            parameters = new double[] { GeometryShape.FirstPart.Radius, GeometryShape.FirstPart.High};
                            return GeometryShapeType.Cone;
                        }
                        else
                        {
                            Logger.ErrorLog("通道高度{0}不正确 配置高度{1}", channelHeight.ToString(), GeometryShape.FirstPart.High.ToString());
                            return GeometryShapeType.Invalid;
                        }
                    }
                }
            }

            // Reached when the first part is null, when its type is none of the three handled
            // here, or when a nested branch has no matching case. parameters is still null.
            return GeometryShapeType.Invalid;
        }
#endregion
    }
}
