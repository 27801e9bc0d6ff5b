/*
 * Computes the volume held by tilted composite vessels, where angle is a tilt in radians from 0 to
 * π, by splitting each vessel into cylinder, round-table (frustum), cone and sphere pieces. Each
 * composite method compares the tilt with slope angles derived from the piece sizes, such as atan
 * of a frustum's height over its radius difference. These comparisons choose which pieces count
 * whole, tilted or not at all, and the piece volumes are then summed. Tilted-piece formulas come
 * from selfFormular; whole pieces, segments and the sagitta come from mathFormular. The composite
 * methods return 0 for a tilt outside 0..π.
 */
using System;

namespace RalvoRo.ChemistryContainer
{
    public class ShapeGroupVolume
    {

        private SelfFormular selfFormular = new SelfFormular();
        private MathFormular mathFormular = new MathFormular();

        /// <summary>
        /// 逆向圆台(反转圆台,狗头状圆台,类三角体)在动态液位高度时对应的体积
        /// </summary>
        /// <param name="R">圆台半径</param>
        /// <param name="RH">圆台高度</param>
        /// <param name="r">圆台垂直高度内部半径</param>
        /// <param name="angle">水平倾角</param>
        internal double GetInvertedRoundTableVolumeWithAngle(double R, double RH, double r, double angle)
        {
            // Negative sizes give 0. r must be strictly smaller than R, which also keeps the R - r
            // divisor below from being zero.
            if (0 > r || 0 > RH || 0 > R || r >= R)
            {
                return 0f;
            }

            if (0 > angle || Math.PI < angle)
            {
                return 0f;
            }

            // rad is the side wall's slope against the base. For example, R = 2, r = 1, RH = 1
            // gives atan(1) = π/4, so tilts above π/4 return 0 and tilts above 0 up to and
            // including π/4 use the segment formula.
            double rad = Math.Atan(RH / (R - r));

            //转角为0 逆向的普通圆台
            if (0 == angle)
            {
                // With no tilt the whole frustum from r to R over RH is returned, whatever rad is.
                return (mathFormular.GetRoundTableVolume(r, R, RH));
            }

            if (rad < angle)
            {
                return 0f;
            }

            return mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(r, R, RH, angle);
        }

        /// <summary>
        /// 逆向圆锥(反转圆锥,狗头状圆锥,类三角体)在动态液位高度时对应的体积
        /// </summary>
        /// <param name="r">圆锥半径</param>
        /// <param name="H">圆锥高度</param>
        /// <param name="l">圆锥垂直高度内部半径</param>
        /// <param name="angle">水平倾角（弧度）</param>
        internal double GetInvertedConeVolumeWithAngle(double r, double H, double l, double angle)
        {
            // Passes straight through with no range checks of its own.
            return (selfFormular.GetInvertedConeVolumeWithAngle(r, H, l, angle));
        }


        /// <summary>
        /// 圆锥 + 倒圆台 带倾角计算体积
        /// 圆锥半径必等于圆台半径
        /// </summary>
        internal double GetConeAndInvertRoundTableAndCylinderVolume(double coneRadius, double coneHigh, double roundTableRadius, double roundTableHigh,
            double cylinderRadius, double cylinderHigh, double angle)
        {
            // Every size must be strictly positive. The cone radius must equal the frustum radius
            // by exact double equality, so radii that differ only by rounding also return 0.
            if (0 >= coneRadius || 0 >= coneHigh || 0 >= roundTableRadius || 0 >= roundTableHigh || 0 >= cylinderRadius || 0 >= cylinderHigh)
            {
                return 0f;
            }

            if (0 > angle || Math.PI < angle)
            {
                return 0f;
            }

            if (coneRadius != roundTableRadius)
            {
                return 0f;
            }


            // The cone part always comes from the tilted-cone helper; the branches below only set
            // the frustum and cylinder parts, which start at 0.
            double coneVolume = selfFormular.GetConeVolumeWithAngle(coneRadius, coneHigh, angle);

            double roundTableVolume = 0f;
            double cylinderVolume = 0f;

            // coneA is atan(radius / height) for the cone. cylinderToRoundUpR is the same for the
            // cylinder radius over the cone plus frustum height. For example, cone 2 by 2 gives
            // π/4, and cylinder radius 1 over 2 + 2 gives atan(0.25) ≈ 0.245.
            double coneA = Math.Atan(coneRadius / coneHigh);
            double cylinderToRoundUpR = Math.Atan(cylinderRadius / (coneHigh + roundTableHigh));

            //球锥开始没水
            if (coneA >= angle)
            {
                // Up to and including coneA only the cone counts, for example any tilt up to π/4
                // for a 2-by-2 cone.
                roundTableVolume = 0f;
                cylinderVolume = 0f;
            }
            else if (angle < Math.PI / 2.0f)
            {
                //计算圆台体积
                //位于水位以下的圆台体积
                if (cylinderToRoundUpR >= angle)
                {
                    //细圆台一部分 圆锥上半部分
                    double ctanA = 1.0f / Math.Tan(angle);
                    // k0 is the frustum's radius change per unit of height, for example (2 - 1) /
                    // 2 = 0.5. Together with cot(angle), it yields the height coneHightOffset
                    // passed to the frustum helper.
                    double k0 = (coneRadius - cylinderRadius) / roundTableHigh;

                    double coneHightOffset = (coneRadius - ctanA * coneHigh) / (ctanA + k0);
                    roundTableVolume = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, roundTableRadius, coneHightOffset, 0f, angle);
                }
                else
                {
                    //细圆台整个没入水平面以下
                    double cylinderHightOffset = (coneHigh + roundTableHigh) / Math.Tan(angle);
                    // Here the whole frustum counts with offset cylinderRadius -
                    // cylinderHightOffset, where cylinderHightOffset = (coneHigh + roundTableHigh)
                    // / tan(angle).
                    roundTableVolume = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, roundTableRadius, roundTableHigh, cylinderRadius - cylinderHightOffset, angle);

                    //反转台体前面的圆柱体
                    double remainCylVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
                    double curCylVolumeBottomPart = selfFormular.GetCylinderVolumeWithAngle(cylinderRadius, cylinderHigh, cylinderHightOffset + cylinderRadius, angle);

                    // The cylinder part is the full cylinder minus the tilted part the helper
                    // returns at offset cylinderHightOffset + cylinderRadius.
                    cylinderVolume = remainCylVolume - curCylVolumeBottomPart;
                }
            }
            else if (angle == Math.PI / 2.0f)
            {
                // Only an angle exactly equal to the double π/2 lands here, and the frustum and
                // cylinder then count as halves.
                roundTableVolume = 0.5f * mathFormular.GetRoundTableVolume(cylinderRadius, roundTableRadius, roundTableHigh);
                cylinderVolume = 0.5f * mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
            }
            else if (angle + coneA < Math.PI)
            {
                // Past a right angle the cases are mirrored. The whole-frustum case passes π -
                // angle to the cylinder helper. The partial case works with realAngle = π - angle,
                // derives the offset coneHightOffsetB from k0, and keeps the full cylinder.
                if (angle + cylinderToRoundUpR <= Math.PI)
                {
                    //细圆台全部进入水平面以下
                    double cylinderHightOffset = (coneHigh + roundTableHigh) / Math.Tan(angle);
                    roundTableVolume = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, roundTableRadius, roundTableHigh, cylinderHightOffset + cylinderRadius, angle);
                    cylinderVolume = selfFormular.GetCylinderVolumeWithAngle(cylinderRadius, cylinderHigh, cylinderHightOffset + cylinderRadius, Math.PI - angle);
                }
                else
                {
                    //细圆台部分进入水平面以下
                    double realAngle = Math.PI - angle;
                    double ctanA = 1.0f / Math.Tan(realAngle);
                    double k0 = (coneRadius - cylinderRadius) / roundTableHigh;

                    double coneHightOffset = (coneRadius - coneHigh * ctanA) / (ctanA + k0);
                    double coneHightOffsetB = coneRadius - coneHightOffset * k0;
                    roundTableVolume = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, roundTableRadius, roundTableHigh, coneHightOffsetB, angle);
                    cylinderVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
                }
            }
            else
            {
                // Once angle + coneA reaches π, the frustum and cylinder are taken whole, on top
                // of the tilted cone value.
                roundTableVolume = mathFormular.GetRoundTableVolume(cylinderRadius, roundTableRadius, roundTableHigh);
                cylinderVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
            }

            return (coneVolume + roundTableVolume + cylinderVolume);
        }

        /// <summary>
        /// 圆柱+逆向圆台+球锥
        /// 条件  圆柱半径，圆台最下层的半径，球锥的半径必须相等
        /// </summary>
        internal double GetCylinderAndRoundTableAndConeVolume(double cylinderRadius, double cylinderHigh, double roundTableRadius, double roundTableHigh,
            double coneRadius, double coneHigh, double angle)
        {
            // Same checks as the previous method: positive sizes, a tilt within 0..π, and a cone
            // radius exactly equal to the frustum radius.
            if (0 >= coneRadius || 0 >= coneHigh || 0 >= roundTableRadius || 0 >= roundTableHigh || 0 >= cylinderRadius || 0 >= cylinderHigh)
            {
                return 0f;
            }

            if (0 > angle || Math.PI < angle)
            {
                return 0f;
            }

            if (coneRadius != roundTableRadius)
            {
                return 0f;
            }

            // offsetD is how much the frustum radius exceeds the cylinder radius. rbkInjectAngle =
            // atan(roundTableHigh / offsetD) is the wall slope; radii 1 and 2 with height 1 give
            // π/4. If offsetD is 0 the double division gives infinity and the slope becomes π/2.
            double offsetD = roundTableRadius - cylinderRadius;
            double k = roundTableHigh / offsetD;
            double rbkInjectAngle = Math.Atan(k);
            double tanA = Math.Tan(angle);
            double ctanA2 = 1 / tanA;
            double cylinderVolume = 0f;
            double roundTableVolume = 0f;
            double coneVolume = 0f;

            if (angle <= Math.PI / 2.0f)
            {
                // currentOffsetHight is the rise of the level across the cylinder's diameter,
                // 2r·tan(angle); r = 1 at π/4 gives 2. While it fits in cylinderHigh, the frustum
                // and cone stay whole and only the cylinder is cut.
                double currentOffsetHight = 2.0f * cylinderRadius * tanA;
                roundTableVolume = mathFormular.GetRoundTableVolume(cylinderRadius, roundTableRadius, roundTableHigh);
                coneVolume = mathFormular.GetConeVolume(coneRadius, coneHigh);

                if (currentOffsetHight <= cylinderHigh)
                {
                    cylinderVolume = mathFormular.GetCylinderVolumeByOffsetHigh(cylinderRadius, cylinderHigh - currentOffsetHight, cylinderHigh);
                }
                else
                {
                    {
                        //一部分圆柱
                        cylinderVolume = GetCylinderVolume(cylinderRadius, cylinderHigh, angle);

                        //部分细圆台
                        roundTableVolume = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, coneRadius, roundTableHigh, cylinderHigh * ctanA2, angle);
                        double tableHightOffset = (cylinderHigh + roundTableHigh) * ctanA2;
                        double tableRadius = cylinderRadius + roundTableRadius;

                        // Past that point the cylinder and frustum become tilted parts, and the
                        // frustum offset is cylinderHigh·cot(angle). The cone is recomputed only
                        // when (cylinderHigh + roundTableHigh)·cot(angle) is below cylinderRadius
                        // + roundTableRadius; otherwise it keeps the whole-cone value set above.
                        if (tableHightOffset < tableRadius)
                        {
                            //部分圆锥
                            coneVolume = selfFormular.GetInvertedConeVolumeWithAngle(coneRadius, coneHigh, (cylinderHigh + roundTableHigh) * ctanA2 + offsetD, angle);
                        }
                    }
                }

                return (cylinderVolume + roundTableVolume + coneVolume);
            }
            else if (Math.PI - rbkInjectAngle > angle)
            {
                //bm代表 原始角 bmAngle
                double bmAngle = angle - Math.PI / 2.0f;
                double bmctanA = 1 / Math.Tan(bmAngle);

                double baobm = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, roundTableRadius, 0, roundTableHigh, angle);
                double bnbank = coneRadius / coneHigh;

                //bm台剩下的部分
                double realOffsetHight = (offsetD - roundTableHigh * bmctanA) / (bnbank + bmctanA);
                double roundtableBk = roundTableRadius - realOffsetHight * bmctanA;

                double baobmn = selfFormular.GetRoundTableVolumeWithAngle(roundtableBk, coneRadius, 0, realOffsetHight, Math.PI - angle);

                return (baobm + baobmn);
            }
            else
            {
                // Tilts at or beyond π - rbkInjectAngle give 0.
                return 0f;
            }
        }

        /// <summary>
        /// 带倾角的标准圆锥体积
        /// </summary>
        /// <param name="r">半径</param>
        /// <param name="h">高度</param>
        /// <param name="angle">倾角</param>
        internal double GetConeVolumeWithAngle(double r, double h, double angle)
        {
            // Passes straight through with no range checks of its own.
            return selfFormular.GetConeVolumeWithAngle(r, h, angle);
        }


        /// <summary>
        /// 圆柱+反转圆台(狗头状容器，父容器) +圆柱
        /// </summary>
        internal double GetCylinderAndRoundTableAndCylinderVolume(double roundTableMinRadius, double cylinderMinHigh, double roundTableMaxRadius, double roundTableHigh,
            double cylinderMaxHigh, double angle)
        {
            // Only the tilt is checked; sizes are not. roundTableMinRadius also serves as the
            // small cylinder's radius, and roundTableMaxRadius as the large cylinder's radius.
            if (0 > angle || Math.PI < angle)
            {
                return 0f;
            }

            // rbkInjectAngle is the wall slope atan(roundTableHigh / (max - min)) and bounds the
            // branch past π/2.
            double offsetD = roundTableMaxRadius - roundTableMinRadius;
            double k = roundTableHigh / offsetD;
            double rbkInjectAngle = Math.Atan(k);
            double tanA = Math.Tan(angle);
            double ctanA2 = 1 / tanA;
            double cylinderVolume = 0f;
            double roundTableVolume = 0f;
            double retCylinderVolume = 0f;

            if (angle < Math.PI / 2.0f)
            {
                // The rise is compared with cylinderMinHigh, and it is built from the small
                // cylinder's radius.
                double currentOffsetHight = 2.0f * roundTableMinRadius * tanA;
                // The frustum and the large cylinder start whole and are swapped for tilted parts
                // only in the else branch below.
                roundTableVolume = mathFormular.GetRoundTableVolume(roundTableMinRadius, roundTableMaxRadius, roundTableHigh);
                retCylinderVolume = mathFormular.GetCylinderVolumeByRadius(roundTableMaxRadius, cylinderMaxHigh);

                if (currentOffsetHight <= cylinderMinHigh)
                {
                    cylinderVolume = mathFormular.GetCylinderVolumeByOffsetHigh(roundTableMinRadius, cylinderMinHigh - currentOffsetHight, cylinderMinHigh);
                }
                else
                {
                    {
                        //一部分圆柱
                        cylinderVolume = GetCylinderVolume(roundTableMinRadius, cylinderMinHigh, angle);
                        //部分细圆台
                        roundTableVolume = selfFormular.GetRoundTableVolumeWithAngle(roundTableMinRadius, roundTableMaxRadius, roundTableHigh, cylinderMinHigh * ctanA2, angle);
                        //父容器剩余圆柱
                        retCylinderVolume = selfFormular.GetCylinderVolumeWithAngle(roundTableMaxRadius, cylinderMaxHigh, (cylinderMinHigh + roundTableHigh) * ctanA2 + offsetD, angle);
                    }
                }

                return (cylinderVolume + roundTableVolume + retCylinderVolume);
            }
            else if (Math.PI / 2.0f == angle)
            {
                // At exactly π/2 the small cylinder adds nothing. The frustum uses offset 0 and
                // the large cylinder uses offset offsetD.
                double curRoundTableVolume = selfFormular.GetRoundTableVolumeWithAngle(roundTableMinRadius, roundTableMaxRadius, roundTableHigh, 0, angle);
                double curRetCylinderVolume = selfFormular.GetCylinderVolumeWithAngle(roundTableMaxRadius, cylinderMaxHigh, offsetD, angle);

                return curRoundTableVolume + curRetCylinderVolume;
            }
            else if (Math.PI - rbkInjectAngle > angle)
            {
                //计算条件只考虑类三角 不计算倾斜方便计算
                double rbk = selfFormular.GetRoundTableAndCylinderVolume(roundTableMinRadius, roundTableHigh, roundTableMaxRadius, cylinderMaxHigh, 2.0f * roundTableMinRadius,  Math.PI - angle);
                double ra = mathFormular.GetRoundTableVolume(roundTableMinRadius, roundTableMaxRadius, roundTableHigh) + mathFormular.GetCylinderVolumeByRadius(roundTableMaxRadius, cylinderMaxHigh) - rbk;

                return ra;
            }
            else
            {
                // Tilts at or beyond π - rbkInjectAngle give 0.
                return 0f;
            }
        }

        /// <summary>
        /// 带倾角的体积表达式
        /// 只能用于标准圆柱体
        /// </summary>
        /// <param name="radius">半径</param>
        /// <param name="high">高度</param>
        /// <param name="angle">倾角弧度</param>
        internal double GetCylinderVolume(double radius, double high, double angle)
        {
            return selfFormular.GetCylinderVolume(radius, high, angle);
        }


        /// <summary>
        /// 球体+ 圆柱 两者组合形成的体积
        /// </summary>
        /// <param name="sphereRadius">球体半径</param>
        /// <param name="cylinderRadius">圆柱半径</param>
        /// <param name="cylinderHigh">圆柱高度</param>
        /// <param name="angle">倾角的弧度</param>
        internal double GetSphereAndCylinderVolume(double sphereRadius, double cylinderRadius, double cylinderHigh, double angle)
        {
            if (0 > angle || Math.PI < angle)
            {
                return 0.0f;
            }

            double sphereVolume = 0;
            double cylinderVolume = 0;

            //总是操作下半球体
            if (angle < Math.PI / 2.0f)
            {
                // The cap height is R - R·sin(π/2 - angle), which equals R(1 - cos angle); R = 1
                // at π/3 gives 0.5.
                var radian = Math.PI / 2.0f - angle;
                var newSphereRadiusHYLimit = sphereRadius - sphereRadius * Math.Sin(radian);

                sphereVolume = mathFormular.GetSphereSegmentVolume(sphereRadius, newSphereRadiusHYLimit);

                // sh = 2R / tan(angle) is compared with the cylinder radius. At angle 0 the
                // division gives infinity, so no cylinder part is added and the cap height is 0.
                var sh = 2 * sphereRadius / Math.Tan(angle);

                if (sh < cylinderRadius)
                {
                    var cyl = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
                    var sqCyl = selfFormular.GetCylinderVolumeWithAngle(cylinderRadius, cylinderHigh, sh + cylinderRadius, angle);


                    // The cylinder part is the full cylinder minus the tilted part at offset sh +
                    // cylinderRadius; when sh is at least cylinderRadius it stays 0.
                    cylinderVolume = cyl - sqCyl;
                }
            }
            else if (angle == Math.PI / 2.0f)
            {
                sphereVolume = 0.5f * mathFormular.GetSphereVolume(sphereRadius);
                cylinderVolume = 0.5f * mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
            }
            else
            {
                //总是操作上半球体
                {
                    var radian = angle - Math.PI / 2.0f;
                    // R + R·sin(angle - π/2) also equals R(1 - cos angle): 2π/3 gives 1.5R, and π
                    // gives 2R, the whole sphere.
                    var newSphereRadiusHYLimit = sphereRadius + sphereRadius * Math.Sin(radian);

                    sphereVolume = mathFormular.GetSphereSegmentVolume(sphereRadius, newSphereRadiusHYLimit);
                }

                var radian2 = Math.PI - angle;
                // This mirrors the test with π - angle. At angle π, tan is 0 and sh is infinite,
                // so the cylinder counts whole.
                var sh = 2 * sphereRadius / Math.Tan(radian2);

                if (sh < cylinderRadius)
                {
                    cylinderVolume = selfFormular.GetCylinderVolumeWithAngle(cylinderRadius, cylinderHigh, sh + cylinderRadius, Math.PI - angle);
                }
                else
                {
                    cylinderVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
                }
            }

            return sphereVolume + cylinderVolume;
        }

        /// <summary>
        /// 圆柱+球体 两者组合形成的体积
        /// </summary>
        /// <param name="cylinderRadius">圆柱半径</param>
        /// <param name="cylinderHigh">圆柱高度</param>
        /// <param name="shpereRadius">球体半径</param>
        /// <param name="angle">倾角的弧度</param>
        internal double GetCylinderAndSphereVolume(double cylinderRadius, double cylinderHigh, double shpereRadius, double angle)
        {
            if (0 > angle || Math.PI < angle)
            {
                return 0.0f;
            }

            // The sagitta is taken for the sphere radius and a chord of 2·cylinderRadius, the
            // cylinder's diameter, and is subtracted when placing the level inside the sphere.
            var sagitta = mathFormular.GetSagitta(shpereRadius, 2 * cylinderRadius);
            double currentSphereHight = 0f;

            if (angle < Math.PI / 2.0f)
            {
                var offsetHight = 2.0f * cylinderRadius * Math.Tan(angle);
                // offsetHight is the level's rise across the cylinder's diameter.
                // currentSphereHight projects the remaining height onto the tilted axis with
                // cos(angle), then adds R. It is capped at the whole sphere only when the rise
                // fits in cylinderHigh.
                currentSphereHight = (cylinderHigh - 0.5f * offsetHight + shpereRadius - sagitta) * Math.Cos(angle) + shpereRadius;

                if (offsetHight <= cylinderHigh)
                {
                    if (currentSphereHight >= 2.0f * shpereRadius)
                    {
                        double sp = mathFormular.GetSphereVolume(shpereRadius);

                        return mathFormular.GetCylinderVolumeByOffsetHigh(cylinderRadius, cylinderHigh - offsetHight, cylinderHigh) + sp;
                    }
                    else
                    {
                        return mathFormular.GetCylinderVolumeByOffsetHigh(cylinderRadius, cylinderHigh - offsetHight, cylinderHigh) + mathFormular.GetSphereSegmentVolume(shpereRadius, currentSphereHight);
                    }
                }
                else
                {
                    // When the rise exceeds cylinderHigh, the tilted cylinder formula is used and
                    // the sphere segment height is passed without the 2R cap.
                    return GetCylinderVolume(cylinderRadius, cylinderHigh, angle) + mathFormular.GetSphereSegmentVolume(shpereRadius, currentSphereHight);
                }

            }
            else if (angle == Math.PI / 2.0f)
            {
                //特殊情况  倾斜角=90          
                currentSphereHight = shpereRadius - cylinderRadius;

                // At exactly π/2 only a sphere segment of height R - cylinderRadius counts; R = 3
                // with cylinderRadius = 1 gives height 2.
                return mathFormular.GetSphereSegmentVolume(shpereRadius, currentSphereHight);
            }
            else if (angle < Math.PI)
            {
                // Past π/2, hdg = angle - π/2 and the segment height is R - hh·sin(hdg); only the
                // sphere contributes.
                var hdg = angle - Math.PI / 2.0f;
                var hh = cylinderRadius / Math.Tan(hdg) + shpereRadius - sagitta;
                currentSphereHight = shpereRadius - hh * Math.Sin(hdg);

                return mathFormular.GetSphereSegmentVolume(shpereRadius, currentSphereHight);
            }
            else
            {
                // Reached only for angle exactly π, which returns 0.
                return 0;
            }
        }

        /// <summary>
        /// 圆柱 + 圆台的组合形状的体积
        /// </summary>
        /// <param name="cylinderRadius">顶部圆柱半径</param>
        /// <param name="cylinderHigh">圆柱高度</param>
        /// <param name="roundTableRadius">底部圆台半径</param>
        /// <param name="roundTableHigh">圆台高度</param>
        /// <param name="angle">倾角的弧度</param>
        internal double GetCylinderAndRoundTableVolume(double cylinderRadius, double cylinderHigh, double roundTableRadius, double roundTableHigh, double angle)
        {
            if (0 > angle || Math.PI < angle)
            {
                return 0.0f;
            }

            double offsetD = roundTableRadius - cylinderRadius;
            // angle2 is the frustum wall slope. cylinderRadius 1, roundTableRadius 2 and
            // roundTableHigh 1 give π/4, so the frustum-only branch covers π/2 up to 3π/4 and
            // larger tilts return 0.
            double angle2 = Math.Atan(roundTableHigh / offsetD);

            double resultCylinder = 0.0f;
            double resultRoundTable = 0.0f;

            if (angle < Math.PI / 2.0f)
            {
                double tanA = Math.Tan(angle);
                double currentOffsetHight = 2.0f * cylinderRadius * tanA;

                resultRoundTable = mathFormular.GetRoundTableVolume(cylinderRadius, roundTableRadius, roundTableHigh);

                // If the rise 2r·tan(angle) fits in cylinderHigh the frustum stays whole.
                // Otherwise both parts become tilted, with frustum offset cylinderHigh /
                // tan(angle).
                if (currentOffsetHight <= cylinderHigh)
                {
                    resultCylinder = mathFormular.GetCylinderVolumeByOffsetHigh(cylinderRadius, cylinderHigh - currentOffsetHight, cylinderHigh);
                }
                else
                {
                    resultCylinder = GetCylinderVolume(cylinderRadius, cylinderHigh, angle);
                    resultRoundTable = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, roundTableRadius, roundTableHigh, cylinderHigh / tanA, angle);
                }

            }
            else if (Math.PI > angle + angle2)
            {
                // From π/2 on only the frustum contributes, and the cylinder part stays 0.
                resultRoundTable = selfFormular.GetRoundTableVolumeWithAngle(cylinderRadius, roundTableRadius, 0, roundTableHigh, angle);
            }

            return resultCylinder + resultRoundTable;
        }


        /// <summary>
        /// 逆向圆台(反转圆台)和圆柱  组合体积 由容器起始高度决定 r表示圆柱半径 h表示开始液位高度
        /// </summary>
        internal double GetInvertRoundTableAndCylinderVolume(double r, double h, double R, double RH, double angle)
        {
            if (0 > angle || Math.PI < angle)
            {
                return 0.0f;
            }

            var offsetR = R - r;
            // k holds the wall slope angle atan(RH / (R - r)); the frustum segment counts only
            // while the tilt is below it.
            double k = Math.Atan(RH / offsetR);

            double roundTableAngle = 0f;
            double cylinderVolume = 0f;

            //只计算圆台部分的体积
            if (k > angle)
            {
                // roundTableAngle holds the frustum segment volume from the helper, and it stays 0
                // from the slope angle upward.
                roundTableAngle = mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(r, R, RH, angle);
            }


            // Tilts of π/2 or more add no cylinder part.
            if (Math.PI / 2.0f > angle)
            {
                //圆柱
                var tanAngle = Math.Tan(angle);
                // offsetHight = RH / tan(angle) - offsetR picks the cylinder case. r = 1, R = 2,
                // RH = 1 at π/6 gives 1.732 - 1 ≈ 0.732, below 2r, so the tilted cylinder with
                // that offset is used.
                var offsetHight = RH / tanAngle - offsetR;

                if (0 > offsetHight)
                {
                    // A negative offset shortens the cylinder instead. At π/3, initHight = h -
                    // (1·1.732 - 1) = h - 0.732, and nothing is added if that is not positive.
                    var initHight = h - (offsetR * tanAngle - RH);
                    if (0 < initHight)
                    {
                        cylinderVolume = selfFormular.GetCylinderVolumeWithAngle(r, initHight, 0f, angle);
                    }
                }
                else if (2 * r > offsetHight)
                {
                    cylinderVolume = selfFormular.GetCylinderVolumeWithAngle(r, h, offsetHight, angle);
                }
                else
                {
                    // At angle 0, tan is 0 and the offset is infinite, so the cylinder counts
                    // whole.
                    cylinderVolume = mathFormular.GetCylinderVolumeByRadius(r, h);
                }
            }

            return roundTableAngle + cylinderVolume;
        }
    }
}
