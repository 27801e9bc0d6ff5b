/*
 * Finds the unknown size of a partly filled container (a liquid height, a sagitta or an offset)
 * that gives a requested volume or area, by bisection. Each method takes a bracket from min to max
 * and evaluates a volume or area formula from SelfFormular, ShapeGroupVolume or MathFormular at
 * the bracket's midpoint. It then recurses into the half that should hold the target, spending one
 * unit of iteratorTimes per level. A match under MathFormular.Approximate's five-digit rounding
 * ends the search early, reaching zero iterations returns the last midpoint, and a negative count
 * returns 0. The three formula objects are static fields, so every instance shares them.
 */
using System;
namespace RalvoRo.ChemistryContainer
{
    internal class InterationCalculate
    {
        /// <summary>
        /// These are static, so all InterationCalculate instances share one formula object of each
        /// kind; the instance methods of those classes are reached through these fields.
        /// </summary>
        private static MathFormular mathFormular = new MathFormular();
        private static SelfFormular selfFormular = new SelfFormular();

        private static ShapeGroupVolume shapeGroupVolume = new ShapeGroupVolume();

        /// <summary>
        /// Bisects the sagitta in [minS, maxS] until GetRoundTableAndCylinderVolume, with r, rh, R,
        /// H and angle held fixed, matches v. Example with minS=0, maxS=8 and iteratorTimes=3: it
        /// tries 4; if that is too large it tries 2; if that is too small it tries 3; if that is
        /// too large the count is now 0 and it returns 2.5, the midpoint of [2, 3]. The halving
        /// step assumes the volume grows with the sagitta across the bracket.
        /// </summary>
        internal double GetRoundTableAndCylinderHeightBySagitta(double r, double rh, double R, double H, double minS, double maxS, double angle, double v, int iteratorTimes)
        {
            // The midpoint is computed before the count check so the zero-iteration branch can
            // return it without evaluating the volume again.
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetRoundTableAndCylinderVolume(r, rh, R, H, half, angle);
                // Both values are rounded to five decimals before comparing, so a volume within
                // that rounding of v stops the recursion even with iterations left.
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    // The midpoint volume is too large, so the answer lies below half: minS is
                    // kept and the upper end drops to half.
                    return GetRoundTableAndCylinderHeightBySagitta(r, rh, R, H, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    // The midpoint volume is too small, so the lower end rises to half and maxS is
                    // kept.
                    return GetRoundTableAndCylinderHeightBySagitta(r, rh, R, H, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                // With no iterations left, the midpoint of the last bracket is the estimate. If
                // the root lies in the bracket, the error is at most half the bracket width, which
                // is (maxS - minS) / 2^(n+1) after n halvings from the original bracket.
                return half;
            }
            // Reached only when the first call passes a negative iteratorTimes, because recursion
            // stops at 0.
            return 0.0d;
        }
        /// <summary>
        /// Bisects the liquid height in a frustum over a cylinder. The radius at the liquid surface
        /// shrinks from R by cotF per unit of height. For example, R=5, cotF=0.5 and a trial height
        /// of 4 give r=3.
        /// </summary>
        internal double GetRoundTableAndCylinderHeight(double R, double H, double cotF, double minH, double maxH, double angle, double v, int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                // The top radius is derived from the trial height, so r and height change together
                // on each level.
                double r = R - half * cotF;
                // Zero is passed for the sagitta argument, leaving the trial height as the only
                // varying input apart from the derived r.
                double volume = selfFormular.GetRoundTableAndCylinderVolume(r, half, R, H, 0.0d, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetRoundTableAndCylinderHeight(R, H, cotF, minH, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetRoundTableAndCylinderHeight(R, H, cotF, half, maxH, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }

        /// <summary>
        /// Bisects the sagitta of a cylinder, frustum and cylinder stack. r, h, R, RH, H and angle
        /// stay fixed and only the sagitta argument of
        /// GetCylinderAndRoundTableAndCylinderVolumeBySagitta varies.
        /// </summary>
        internal double GetCylinderAndRoundTableAndCylinderSagitta(double r, double h, double R, double RH, double H, double minS, double maxS, double angle, double v, int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndRoundTableAndCylinderVolumeBySagitta(r, h, R, RH, H, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderAndRoundTableAndCylinderSagitta(r, h, R, RH, H, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderAndRoundTableAndCylinderSagitta(r, h, R, RH, H, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }

        /// <summary>
        /// Uses the same volume formula as the sagitta search above, but the trial value goes into
        /// the h slot and the sagitta is fixed at 0, so the search runs over the first cylinder's
        /// height.
        /// </summary>
        internal double GetCylinderAndRoundTableAndCylinderHeight(double r, double R, double RH, double H, double minH, double maxH, double angle, double v, int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndRoundTableAndCylinderVolumeBySagitta(r, half, R, RH, H, 0.0d, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderAndRoundTableAndCylinderHeight(r, R, RH, H, minH, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderAndRoundTableAndCylinderHeight(r, R, RH, H, half, maxH, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }

        /// <summary>
        /// Calls the same volume formula with the same argument order as
        /// GetRoundTableAndCylinderHeightBySagitta, so both return the same value for equal inputs.
        /// </summary>
        internal double GetRoundTableAndCylinderVolumeSagitta(double r, double rh, double R, double H, double minS, double maxS, double angle, double v, int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetRoundTableAndCylinderVolume(r, rh, R, H, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetRoundTableAndCylinderVolumeSagitta(r, rh, R, H, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetRoundTableAndCylinderVolumeSagitta(r, rh, R, H, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Sagitta search for a cylinder joined to a sphere. No tilt angle enters
        /// GetCylinderAndSphereVolumeBySagitta here.
        /// </summary>
        internal double GetCylinderAndSphereSagitta(double r, double h, double R, double minS, double maxS, double v, int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndSphereVolumeBySagitta(r, h, R, half);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderAndSphereSagitta(r, h, R, minS, half, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderAndSphereSagitta(r, h, R, half, maxS, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the sagitta of a circular segment whose area, from GetArchArea, should equal s.
        /// Example with r=1 and bracket [0, 2]: the first midpoint, 1, gives area π/2 (half the
        /// disc), so for s=1 the search continues in [0, 1]. A sagitta of 0 or less gives area 0.
        /// </summary>
        internal double GetCircleSagitta(double r,double minS,double maxS,double s,int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if(0<iteratorTimes)
            {
                double area = mathFormular.GetArchArea(r, half);
                if(MathFormular.Approximate(area,s))
                {
                    return half;
                }
                else if(area>s)
                {
                    // The area comparison reads area > s here, which is the same test as the v <
                    // volume form used elsewhere.
                    return GetCircleSagitta(r, minS, half, s, iteratorTimes - 1);
                }
                else
                {
                    return GetCircleSagitta(r, half, maxS, s, iteratorTimes - 1);
                }
            }
            else if(0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the height of a cylinder of radius R tilted by angle. Here the parameter named
        /// volume is the target and mVolume is the trial result, the reverse of the naming in the
        /// methods above.
        /// </summary>
        internal double GetCylinderHeightByHigh(double R, double minH, double maxH,double angle, double volume, int iteratorTimes)
        {
            double half = (maxH + minH) * 0.5;
            if (0 < iteratorTimes)
            {
                // SelfFormular.GetCylinderVolume is evaluated at the trial height, with R and
                // angle held fixed.
                double mVolume = selfFormular.GetCylinderVolume(R, half, angle);
                if (MathFormular.Approximate(volume, mVolume))
                {
                    return half;
                }
                else if (mVolume > volume)
                {
                    return GetCylinderHeightByHigh(R, minH, half, angle, volume, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderHeightByHigh(R, half, maxH, angle, volume, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the offset argument of GetCylinderVolumeWithAngle while r, h and angle stay
        /// fixed. The parameter order puts v before angle, unlike most searches in this class.
        /// </summary>
        internal double GetCylinderHeightByOffset(double r,double h,double minl,double maxl,double v,double angle,int iteratorTimes)
        {
            double half = (minl + maxl) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderVolumeWithAngle(r, h, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (volume > v)
                {
                    return GetCylinderHeightByOffset(r, h, minl, half, v, angle, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderHeightByOffset(r, h, half, maxl, v, angle, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the height of a cylinder joined to a sphere of radius R, using ShapeGroupVolume
        /// rather than SelfFormular. The trial value is passed in the cylinder-height position, and
        /// h is only forwarded to the recursive calls.
        /// </summary>
        internal double GetCylinderSphereHeight(double r,double h,double R,double minH,double maxH,double angle,double volume,int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double mVolume = shapeGroupVolume.GetCylinderAndSphereVolume(r, half, R, angle);
                if (MathFormular.Approximate(volume, mVolume))
                {
                    return half;
                }
                else if (mVolume > volume)
                {
                    return GetCylinderSphereHeight(r, h, R, minH, half, angle, volume, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderSphereHeight(r, h, R, half, maxH, angle, volume, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the offset given to GetCylinderAndSphereVolumeByOffset, keeping r, h, R and
        /// angle fixed.
        /// </summary>
        internal double GetCylinderSphereHeightByOffset(double r,double h,double R,double minS,double maxS,double angle,double v,int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndSphereVolumeByOffset(r, h, R, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderSphereHeightByOffset(r, h, R, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderSphereHeightByOffset(r, h, R, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects a frustum liquid height with the tilt fixed at π/2. The top radius is derived as
        /// R - half·cotF, as in the other frustum height searches.
        /// </summary>
        internal double GetRoundTableHeightByHalfPi(double R,double cotF,double minH,double maxH,double volume,int iteratorTimes)
        {
            double half = (maxH + minH) * 0.5;
            if (0 < iteratorTimes)
            {
                double r = R - half * cotF;
                // The angle argument is always Math.PI * 0.5 here, whatever the caller's context.
                double mVolume = selfFormular.GetRoundTableSegmentVolumeWithMinRadius(r, R, half, Math.PI * 0.5);
                if (MathFormular.Approximate(volume, mVolume))
                {
                    return half;
                }
                else if (mVolume > volume)
                {
                    return GetRoundTableHeightByHalfPi(R, cotF, minH, half, volume, iteratorTimes - 1);
                }
                else
                {
                    return GetRoundTableHeightByHalfPi(R, cotF, half, maxH, volume, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects a frustum height at the caller's angle. The top radius comes from the trial
        /// height, and the sagitta is 0 in GetRoundTableVolumeWithAngle.
        /// </summary>
        internal double GetRoundTableHeight(double R,double cotF,double minH,double maxH,double angle,double volume,int iteratorTimes)
        {
            double half = (maxH + minH) * 0.5;
            if (0 < iteratorTimes)
            {
                double r = R - half * cotF;
                double mVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, half, 0.0d, angle);
                if (MathFormular.Approximate(volume, mVolume))
                {
                    return half;
                }
                else if (mVolume > volume)
                {
                    return GetRoundTableHeight(R, cotF, minH, half, angle, volume, iteratorTimes - 1);
                }
                else
                {
                    return GetRoundTableHeight(R, cotF, half, maxH, angle, volume, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the sagitta of a frustum of fixed radii r and R and fixed height H, feeding the
        /// trial value as the fourth argument of GetRoundTableVolumeWithAngle.
        /// </summary>
        internal double GetRoundTableSagitta(double r,double R,double H,double minS,double maxS,double angle,double volume,int iteratorTimes)
        {
            double half = (maxS + minS) * 0.5;
            if (0 < iteratorTimes)
            {
                double mVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, H, half, angle);
                if (MathFormular.Approximate(volume, mVolume))
                {
                    return half;
                }
                else if (mVolume > volume)
                {
                    return GetRoundTableSagitta(r, R, H, minS, half, angle, volume, iteratorTimes - 1);
                }
                else
                {
                    return GetRoundTableSagitta(r, R, H, half, maxS, angle, volume, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the sagitta argument of GetCylinderAndRoundTableVolumeBySagitta for a cylinder
        /// over a frustum, with r, h, R, H and angle fixed.
        /// </summary>
        internal double GetCylinderRoundTableHeightByOffset(double r,double h,double R,double H,double minS,double maxS,double angle,double v,int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndRoundTableVolumeBySagitta(r, h, R, H, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderRoundTableHeightByOffset(r, h, R, H, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderRoundTableHeightByOffset(r, h, R, H, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the cylinder height, passing the trial value in the h slot and 0 as the sagitta,
        /// so the same formula serves both this search and the sagitta search above.
        /// </summary>
        internal double GetCylinderRoundTableHeightByHigh(double r, double R, double H, double minH, double maxH, double angle, double v, int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndRoundTableVolumeBySagitta(r, half,R,H, 0.0d, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderRoundTableHeightByHigh(r, R, H, minH, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderRoundTableHeightByHigh(r, R, H,half, maxH, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the sagitta of an inverted cone of fixed base radius r and height h, evaluated
        /// by GetInvertedConeVolumeWithAngle at the given angle.
        /// </summary>
        internal double GetInverstedConeSagitta(double r,double h,double minS,double maxS,double angle, double v, int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetInvertedConeVolumeWithAngle(r, h, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetInverstedConeSagitta(r, h, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetInverstedConeSagitta(r, h, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the sagitta of a cylinder, frustum and inverted cone stack, with every dimension
        /// fixed and only the sagitta slot of GetCylinderAndRoundTableAndInverstedConeVolume
        /// varying.
        /// </summary>
        internal double GetCylinderAndRoundTableAndConeSagitta(double r, double h, double R, double RH, double H, double minS, double maxS, double angle, double v, int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndRoundTableAndInverstedConeVolume(r, h, R, RH, H, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderAndRoundTableAndConeSagitta(r, h, R, RH, H, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderAndRoundTableAndConeSagitta(r, h, R, RH, H, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }

        /// <summary>
        /// Height variant of the search above: the trial value replaces the top cylinder's height
        /// and the sagitta is fixed at 0.
        /// </summary>
        internal double GetCylinderAndRoundTableAndConeHeight(double r, double R, double RH, double H, double minH, double maxH, double angle, double v, int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetCylinderAndRoundTableAndInverstedConeVolume(r, half, R, RH, H, 0.0d, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetCylinderAndRoundTableAndConeHeight(r, R, RH, H, minH, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetCylinderAndRoundTableAndConeHeight(r, R, RH, H, half, maxH, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }

        /// <summary>
        /// Bisects the liquid height in an inverted cone whose surface radius grows from the apex
        /// as half·cotF. For example, cotF=2 and a trial height of 3 give r=6.
        /// </summary>
        internal double GetInverstedConeHeight(double cotF,double minH,double maxH,double angle,double v,int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double r = half * cotF;
                double volume = selfFormular.GetInvertedConeVolumeWithAngle(r, half, 0.0d, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetInverstedConeHeight(cotF, minH, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetInverstedConeHeight(cotF, half, maxH, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Same radius rule as GetInverstedConeHeight, but with MathFormular.GetConeVolume and no
        /// tilt. The volume is π·cotF²·h³/3, which grows with h. For example, cotF=1 and h=3 give
        /// 9π.
        /// </summary>
        internal double GetIConeHeight(double cotF, double minH, double maxH, double v, int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double r = half * cotF;
                // GetConeVolume returns 0 when the radius or height is 0 or less, so a bracket
                // starting at 0 still compares cleanly.
                double volume = mathFormular.GetConeVolume(r, half);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetIConeHeight(cotF, minH, half,v, iteratorTimes - 1);
                }
                else
                {
                    return GetIConeHeight(cotF, half, maxH, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }

        /// <summary>
        /// Bisects the height in a frustum over a cone. The surface radius is R - half·cotF, and
        /// the sagitta is fixed at 0 in GetRoundTableAndConeVolume.
        /// </summary>
        internal double GetRoundTableAndConeHeight(double cotF,double R,double H, double minH, double maxH,double angle, double v, int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double r = R - half * cotF;
                double volume = selfFormular.GetRoundTableAndConeVolume(r, half,R,H, 0.0d, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetRoundTableAndConeHeight(cotF, R, H, minH, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetRoundTableAndConeHeight(cotF, R, H, half, maxH, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }

        /// <summary>
        /// Bisects the sagitta for the same frustum-and-cone shape, with r, rh, R, H and angle
        /// fixed.
        /// </summary>
        internal double GetRoundTableAndConeHeightBySagitta(double r, double rh, double R, double H, double minS, double maxS, double angle, double v, int iteratorTimes)
        {
            double half = (minS + maxS) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = selfFormular.GetRoundTableAndConeVolume(r, rh, R, H, half, angle);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetRoundTableAndConeHeightBySagitta(r, rh, R, H, minS, half, angle, v, iteratorTimes - 1);
                }
                else
                {
                    return GetRoundTableAndConeHeightBySagitta(r, rh, R, H, half, maxS, angle, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
        /// <summary>
        /// Bisects the height of a spherical segment of radius R. GetSphereSegmentVolume has
        /// derivative π·h·(2R − h), so it only grows while h stays within [0, 2R], and the bracket
        /// must lie there. For example, R=1 and h=1 give 2π/3, half the sphere.
        /// </summary>
        internal double GetSphereSegmentHeight(double R, double minH, double maxH, double v, int iteratorTimes)
        {
            double half = (minH + maxH) * 0.5;
            if (0 < iteratorTimes)
            {
                double volume = mathFormular.GetSphereSegmentVolume(R, half);
                if (MathFormular.Approximate(volume, v))
                {
                    return half;
                }
                else if (v < volume)
                {
                    return GetSphereSegmentHeight(R, minH, half, v, iteratorTimes - 1);
                }
                else
                {
                    return GetSphereSegmentHeight(R, half, maxH, v, iteratorTimes - 1);
                }
            }
            else if (0 == iteratorTimes)
            {
                return half;
            }
            return 0.0d;
        }
    }
}
