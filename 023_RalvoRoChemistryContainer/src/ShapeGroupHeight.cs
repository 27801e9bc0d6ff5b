/*
 * Turns a liquid volume and a tilt angle in [0, π] into a fill level for containers built from
 * cylinders, round tables, cones and a sphere stacked along one axis, as a ratio of the
 * container's tilted height. Most methods run the same path: reject bad sizes or angles with 0,
 * return 1 once the volume reaches capacity, solve angles 0, π/2 and π as exact cases, and split
 * other tilts by the volume at which the surface passes known positions. MathFormular and
 * SelfFormular supply closed-form volumes and heights, and InterationCalculate solves the
 * remaining unknown within a given search range. Several methods only remap the angle or the empty
 * volume onto another method.
 */
using System;

namespace RalvoRo.ChemistryContainer
{
    //Get the level of the liquid in a container made of several shapes,
    //as the ratio of the liquid height to the height of the container in its tilted position

    public class ShapeGroupHeight
    {
        /// <summary>
        /// Compared with == against the angle argument, so only an angle equal to this exact double
        /// takes the lying-on-side branches; an angle one rounding step away falls into the general
        /// tilted code instead.
        /// </summary>
        private const double HalfPi = Math.PI / 2;

        /// <summary>
        /// Helper instances created per ShapeGroupHeight and only called, never reassigned, by the
        /// methods below: mathFormular and selfFormular give closed-form volumes and heights,
        /// selfFormular and shapeGroupVolume give boundary volumes, and interationCalculate runs
        /// the numeric searches.
        /// </summary>
        private MathFormular mathFormular = new MathFormular();
        private SelfFormular selfFormular = new SelfFormular();
        private ShapeGroupVolume shapeGroupVolume = new ShapeGroupVolume();
        private InterationCalculate interationCalculate = new InterationCalculate();

        /// <summary>
        /// Passed as the last argument of every InterationCalculate call in this class; being
        /// public static readonly it can be read from outside but not changed after type
        /// initialization.
        /// </summary>
        public static readonly int IteratorTimes = 10;

        /// <summary>
        /// Level for a round table whose R end is on top at angle 0. Unlike the other shapes, tilts
        /// below π/2 are reduced to their supplement here, so the general branch at the end handles
        /// angles above π/2 with tan of π - angle. The volume v is not range-checked: only v &gt;=
        /// totalVolume is caught, so zero or negative volumes reach the solvers.
        /// </summary>
        internal double GetInverstedRoundTableLevel(double R, double RH, double r, double v, double angle)
        {
            // Zero sizes pass this guard; only negative sizes and r >= R return 0, which a caller
            // cannot tell apart from an empty container.
            if (0 > r || 0 > RH || 0 > R || r >= R)
            {
                return 0;
            }
            // Angles outside [0, π] also return 0 rather than throwing.
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            // Radius change per unit of height from the R end toward the r end; for R = 3, r = 1,
            // RH = 4 it is 0.5, so a point 2 units in from the R end has radius 3 - 2 × 0.5 = 2.
            double ratio = (R - r) / RH;
            double totalVolume = mathFormular.GetRoundTableVolume(r, R, RH);
            // Any volume at or above capacity is clamped to 1 before any solver runs, so the
            // solvers only ever see a partly filled container.
            if (v >= totalVolume)
            {
                return 1;
            }
            // Upright, the empty remainder totalVolume - v sits at the R end, which is on top; its
            // height from that end is the empty height, and the rest of RH is liquid.
            if (0 == angle)
            {
                double emptyHeight = selfFormular.GetRoundTableHeight(R, totalVolume - v, ratio);
                return (RH - emptyHeight) / RH;
            }
            // Lying on its side the vertical extent is the diameter 2R, so the level is an offset
            // from the axis in [-R, R]. The volume is placed against half the capacity and against
            // segmentVolume, the volume at which the offset is -r.
            if (HalfPi == angle)
            {
                double halfVolume = 0.5 * totalVolume;
                double segmentVolume = selfFormular.GetRoundTableSegmentVolumeWithMinRadius(r, R, RH, angle);
                double offset = 0;
                // Mirroring through the horizontal plane that holds the axis splits the capacity
                // in two equal halves, so exactly half the volume puts the surface on the axis.
                if (v == halfVolume)
                {
                    offset = 0;
                }
                else if (v < halfVolume)
                {
                    if (v == segmentVolume)
                    {
                        offset = -r;
                    }
                    else if (v < segmentVolume)
                    {
                        // Below offset -r only the wide end holds liquid: the solver returns a
                        // height in [0, RH], and height × ratio - R turns it into an offset, from
                        // -R at height 0 to (R - r) - R = -r at height RH, meeting the exact case
                        // above.
                        offset = interationCalculate.GetRoundTableHeightByHalfPi(R, ratio, 0, RH, v, IteratorTimes) * ratio - R;
                    }
                    else
                    {
                        // Between offset -r and the axis the surface crosses the whole length; a
                        // sagitta searched in [0, r] minus r lands in [-r, 0].
                        offset = interationCalculate.GetRoundTableSagitta(r, R, RH, 0, r, angle, v, IteratorTimes) - r;
                    }
                }
                else
                {
                    // By the same mirror symmetry the volume at offset +r is the capacity minus
                    // the volume at offset -r.
                    double upperVolume = totalVolume - segmentVolume;
                    if (v == upperVolume)
                    {
                        offset = r;
                    }
                    else if (v < upperVolume)
                    {
                        // Sagitta searched in [r, 2r], so offset = sagitta - r lies in [0, r].
                        offset = interationCalculate.GetRoundTableSagitta(r, R, RH, r, 2 * r, angle, v, IteratorTimes) - r;
                    }
                    else
                    {
                        // Above offset +r only part of the wide end is still empty, so that empty
                        // volume is solved as a height and mirrored: R - height × ratio runs from
                        // R at height 0 down to r at height RH.
                        double height = interationCalculate.GetRoundTableHeightByHalfPi(R, ratio, 0, RH, totalVolume - v, IteratorTimes);
                        offset = R - height * ratio;
                    }
                }
                // Maps offset -R to 0 and +R to 1; offset -r with R = 3 and r = 1 gives (−1 + 3)/6
                // ≈ 0.33.
                return (offset + R) / (2 * R);
            }
            // Upside down the R end is at the bottom, so the height filled from that end by v is
            // the liquid height itself.
            if (Math.PI == angle)
            {
                return selfFormular.GetRoundTableHeight(R, v, ratio) / RH;
            }
            // Below π/2 the empty space is filled instead: its volume at angle π - angle lands in
            // the general branch below, and its level is read from the opposite side, hence 1
            // minus it. Angle 0 and π/2 never get here because they return above.
            if (HalfPi > angle)
            {
                double emptyLevel = GetInverstedRoundTableLevel(R, RH, r, totalVolume - v, Math.PI - angle);
                return 1 - emptyLevel;
            }

            // General branch for angles in (π/2, π). level is an axial coordinate on which the
            // full container spans -R × tan to RH + R × tan; tan is taken of the supplement so it
            // is positive.
            double level = 0;
            double supplement = Math.PI - angle;
            double tan = Math.Tan(supplement);
            // Three boundary volumes, with the fourth argument set to r, 0 and 2r, split the
            // range; exact hits fix the level directly and every other volume picks one solver and
            // its search interval.
            double midVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, RH, r, supplement);
            // Exact == on doubles only catches an exact match; any other volume falls through to a
            // neighbouring solver branch.
            if (v == midVolume)
            {
                level = 0;
            }
            else if (v < midVolume)
            {
                double bottomVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, RH, 0, supplement);
                if (v == bottomVolume)
                {
                    level = r * tan;
                }
                else if (v < bottomVolume)
                {
                    // Smallest volumes: the solver returns a height, the radius there is R -
                    // height × ratio, and level adds that radius times tan to the remaining length
                    // RH - height.
                    double height = interationCalculate.GetRoundTableHeight(R, ratio, 0, RH, supplement, v, IteratorTimes);
                    level = (R - height * ratio) * tan + (RH - height);
                }
                else
                {
                    // Sagitta in [0, r]: level = (r - sagitta) × tan runs from r × tan at sagitta
                    // 0 down to 0 at sagitta r, matching the two exact cases either side.
                    double sagitta = interationCalculate.GetRoundTableSagitta(r, R, RH, 0, r, supplement, v, IteratorTimes);
                    level = (r - sagitta) * tan;
                }
            }
            else
            {
                double topVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, RH, 2 * r, supplement);
                if (v == topVolume)
                {
                    level = -r * tan;
                }
                else if (v < topVolume)
                {
                    // Sagitta in [r, 2r]: the same formula runs from 0 down to -r × tan, meeting
                    // the topVolume case.
                    double sagitta = interationCalculate.GetRoundTableSagitta(r, R, RH, r, 2 * r, supplement, v, IteratorTimes);
                    level = (r - sagitta) * tan;
                }
                else
                {
                    // Nearly full: the empty remainder totalVolume - v is solved as a height, and
                    // level is rebuilt from that height and the radius R - height × ratio at it.
                    double height = interationCalculate.GetRoundTableHeight(R, ratio, 0, RH, angle, totalVolume - v, IteratorTimes);
                    double levelRadius = R - height * ratio;
                    level = RH - height - levelRadius * tan;
                }
            }
            // Reads level in the reverse direction: -R × tan gives 1 and RH + R × tan gives 0.
            // Example R = 2, RH = 4, tan = 1: denominator 8, and level 0 gives (2 + 4 - 0)/8 =
            // 0.75.
            return (R * tan + RH - level) / (RH + 2 * R * tan);
        }

        /// <summary>
        /// Level for a plain cylinder. Non-positive sizes or volume and angles outside [0, π] give
        /// 0, and a volume at capacity gives 1. Angle π has no branch of its own: it reaches the
        /// final recursion with angle 0.
        /// </summary>
        internal double GetCylinderLevel(double R, double H, double volume, double angle)
        {
            if (0 >= H || 0 >= R || 0 >= volume)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double cylinderVolume = mathFormular.GetCylinderVolumeByRadius(R, H);
            if (volume >= cylinderVolume)
            {
                return 1;
            }
            if (0 == angle)
            {
                // Upright, the level is the filled height over H.
                return mathFormular.GetCylinderHeightByVolume(R, volume) / H;
            }
            if (HalfPi == angle)
            {
                // Lying down every cross-section along the axis is the same circle, so volume over
                // H is the wetted circular segment area; volume 3π with H = 3 gives area π.
                double area = volume / H;
                double sagitta = 0;
                double halfVolume = 0.5 * cylinderVolume;
                // The sagitta is the segment's depth in [0, 2R]; half the capacity means depth R,
                // and the other two cases each search only the half of that range the area belongs
                // to.
                if (volume == halfVolume)
                {
                    sagitta = R;
                }
                else if (volume > halfVolume)
                {
                    sagitta = interationCalculate.GetCircleSagitta(R, R, 2 * R, area, IteratorTimes);
                }
                else
                {
                    sagitta = interationCalculate.GetCircleSagitta(R, 0, R, area, IteratorTimes);
                }
                // Depth over the diameter, the vertical extent when lying down; depth R gives 0.5.
                return sagitta / (2 * R);
            }
            if (HalfPi > angle)
            {
                // level is the axial position where the surface crosses the axis, so it meets the
                // walls at level ± R × tan; bottomVolume is the volume at which that upper contact
                // is exactly H, the top rim.
                double bottomVolume = selfFormular.GetCylinderVolume(R, H, angle);
                double tan = Math.Tan(angle);
                double level = 0;
                if (volume == bottomVolume)
                {
                    level = H - R * tan;
                }
                else if (volume > bottomVolume)
                {
                    // Above bottomVolume the surface crosses the top face; the offset found in [0,
                    // 2R] gives level = H + (offset - R) × tan, from H - R × tan at offset 0 to H
                    // + R × tan, the full mark, at 2R.
                    double offset = interationCalculate.GetCylinderHeightByOffset(R, H, 0, 2 * R, volume, angle, IteratorTimes);
                    level = H + (offset - R) * tan;
                }
                else
                {
                    // Below it the surface meets the side wall; the solver returns that upper
                    // contact height in [0, H], and subtracting R × tan moves it onto the axis.
                    level = interationCalculate.GetCylinderHeightByHigh(R, 0, H, angle, volume, IteratorTimes) - R * tan;
                }
                // The container spans level -R × tan to H + R × tan; its true vertical extent is
                // this span times cos(angle), which cancels in the ratio. Example R = 1, H = 4,
                // angle π/4: level 2 gives (1 + 2)/(4 + 2) = 0.5.
                return (R * tan + level) / (H + 2 * R * tan);
            }
            // Past π/2, and at exactly π, the empty space is solved as liquid at π - angle and the
            // result flipped; angle 3π/4 recurses with π/4 and volume cylinderVolume - volume,
            // which is positive because full volumes returned above.
            double emptyLevel = GetCylinderLevel(R, H, cylinderVolume - volume, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Same cylinder with the level read from the other end, all through GetCylinderLevel. π/2
        /// is symmetric and reused as is; below π/2, including angle 0, the empty volume is solved
        /// at the same angle and flipped; above π/2 the supplement is passed with the original
        /// volume.
        /// </summary>
        internal double GetICylinderLevel(double R, double H, double volume, double angle)
        {
            if (0 >= H || 0 >= R || 0 >= volume)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double cylinderVolume = mathFormular.GetCylinderVolumeByRadius(R, H);
            if (volume >= cylinderVolume)
            {
                return 1;
            }
            if (HalfPi == angle)
            {
                return GetCylinderLevel(R, H, volume, angle);
            }
            if (HalfPi > angle)
            {
                return 1 - GetCylinderLevel(R, H, cylinderVolume - volume, angle);
            }
            return GetCylinderLevel(R, H, volume, Math.PI - angle);
        }

        /// <summary>
        /// Level for a sphere with a cylinder attached, the sphere at the bottom at angle 0.
        /// totalHeight is the cylinder length plus the sphere's extent below the joint. Past π/2
        /// the empty volume is solved at the supplement and flipped.
        /// </summary>
        internal double GetCylinderAndSphereLevelByCylinder(double cylinderRadius, double cylinderHigh, double sphereRadius, double volume, double angle)
        {
            if (0 >= cylinderRadius || 0 >= sphereRadius || 0 >= cylinderHigh || 0 >= volume)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double sphereVolume = mathFormular.GetSphereVolume(sphereRadius);
            double cylinderVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
            double totalVolume = cylinderVolume + sphereVolume;
            // Distance from the sphere centre to the circle where the cylinder wall meets the
            // sphere; sphereRadius 5 and cylinderRadius 3 give 4, so totalHeight = cylinderHigh +
            // 9. A cylinder wider than the sphere makes Math.Sqrt return NaN, which then flows
            // into totalHeight.
            double neckHeight = Math.Sqrt(sphereRadius * sphereRadius - cylinderRadius * cylinderRadius);
            double totalHeight = cylinderHigh + neckHeight + sphereRadius;
            if (volume >= totalVolume)
            {
                return 1;
            }
            if (0 == angle)
            {
                // Upright: volumes below the sphere's are a spherical segment solved by depth,
                // split at half the sphere so each search covers [0, R] or [R, 2R]; larger volumes
                // stack the cylinder's filled height above neckHeight + sphereRadius.
                double height = 0;
                if (volume == sphereVolume)
                {
                    height = 2 * sphereRadius;
                }
                else if (volume > sphereVolume)
                {
                    height = neckHeight + sphereRadius + mathFormular.GetCylinderHeightByVolume(cylinderRadius, volume - sphereVolume);
                }
                else
                {
                    double halfVolume = 0.5 * sphereVolume;
                    // MathFormular.Approximate rather than ==, so a volume within its tolerance of
                    // half the sphere maps straight to depth sphereRadius.
                    if (MathFormular.Approximate(halfVolume, volume))
                    {
                        height = sphereRadius;
                    }
                    else if (volume < halfVolume)
                    {
                        height = interationCalculate.GetSphereSegmentHeight(sphereRadius, 0, sphereRadius, volume, IteratorTimes);
                    }
                    else
                    {
                        height = interationCalculate.GetSphereSegmentHeight(sphereRadius, sphereRadius, 2 * sphereRadius, volume, IteratorTimes);
                    }
                }
                return height / totalHeight;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                // capVolume is the sphere cap below the cylinder's lower wall line, depth
                // sphereRadius - cylinderRadius; upperVolume mirrors it at the upper wall line as
                // the capacity minus that cap.
                double capVolume = mathFormular.GetSphereSegmentVolume(sphereRadius, sphereRadius - cylinderRadius);
                double upperVolume = sphereVolume - capVolume + cylinderVolume;
                if (volume == upperVolume)
                {
                    offset = cylinderRadius;
                }
                else if (volume > upperVolume)
                {
                    // Above the upper boundary only the sphere cap on the far side is still empty;
                    // the empty volume left is solved as a sphere segment.
                    offset = sphereRadius - interationCalculate.GetSphereSegmentHeight(sphereRadius, 0, sphereRadius - cylinderRadius, totalVolume - volume, IteratorTimes);
                }
                else if (volume == capVolume)
                {
                    offset = -cylinderRadius;
                }
                else if (volume > capVolume)
                {
                    // Between the two wall lines the surface crosses the cylinder; half the
                    // capacity puts it on the axis, and otherwise the sagitta across the cylinder
                    // is searched in [rc, 2rc] or [0, rc] and shifted by -cylinderRadius.
                    double halfVolume = 0.5 * totalVolume;
                    if (volume == halfVolume)
                    {
                        offset = 0;
                    }
                    else if (volume > halfVolume)
                    {
                        offset = interationCalculate.GetCylinderAndSphereSagitta(cylinderRadius, cylinderHigh, sphereRadius, cylinderRadius, 2 * cylinderRadius, volume, IteratorTimes) - cylinderRadius;
                    }
                    else
                    {
                        offset = interationCalculate.GetCylinderAndSphereSagitta(cylinderRadius, cylinderHigh, sphereRadius, 0, cylinderRadius, volume, IteratorTimes) - cylinderRadius;
                    }
                }
                else
                {
                    // Below the lower wall line only the sphere is wet: a segment depth in [0,
                    // sphereRadius - cylinderRadius] is shifted so depth 0 becomes offset
                    // -sphereRadius.
                    offset = interationCalculate.GetSphereSegmentHeight(sphereRadius, 0, sphereRadius - cylinderRadius, volume, IteratorTimes) - sphereRadius;
                }
                // Lying down the vertical extent is the sphere's diameter; offset -3 with
                // sphereRadius 5 gives (−3 + 5)/10 = 0.2.
                return (offset + sphereRadius) / (2 * sphereRadius);
            }
            if (Math.PI == angle)
            {
                // Upside down the cylinder fills first. At exactly its volume the empty part is
                // the span neckHeight + sphereRadius; beyond it the empty volume is a sphere
                // segment solved over [0, 2R]; before it the cylinder's empty length is added to
                // that span.
                double emptyHeight = 0;
                if (volume == cylinderVolume)
                {
                    emptyHeight = neckHeight + sphereRadius;
                }
                else if (volume > cylinderVolume)
                {
                    emptyHeight = interationCalculate.GetSphereSegmentHeight(sphereRadius, 0, 2 * sphereRadius, totalVolume - volume, IteratorTimes);
                }
                else
                {
                    emptyHeight = neckHeight + sphereRadius + mathFormular.GetCylinderHeightByVolume(cylinderRadius, cylinderVolume - volume);
                }
                return (totalHeight - emptyHeight) / totalHeight;
            }
            if (HalfPi > angle)
            {
                double level = 0;
                // level is the axial position where the surface crosses the axis, with the
                // sphere's bottom at 0 and the cylinder's open end at totalHeight.
                double tan = Math.Tan(angle);
                // midVolume puts the axis crossing on the open end, level totalHeight; above it
                // the crossing offset on that end is searched in [rc, 2rc] and level = totalHeight
                // + (offset - rc) × tan.
                double midVolume = selfFormular.GetCylinderAndSphereVolumeByOffset(cylinderRadius, cylinderHigh, sphereRadius, cylinderRadius, angle);
                if (volume == midVolume)
                {
                    level = totalHeight;
                }
                else if (volume > midVolume)
                {
                    double offset = interationCalculate.GetCylinderSphereHeightByOffset(cylinderRadius, cylinderHigh, sphereRadius, cylinderRadius, 2 * cylinderRadius, angle, volume, IteratorTimes);
                    level = totalHeight + (offset - cylinderRadius) * tan;
                }
                else
                {
                    // bottomVolume is the crossing at offset 0, level totalHeight - rc × tan;
                    // volumes between it and midVolume search the offset in [0, rc].
                    double bottomVolume = selfFormular.GetCylinderAndSphereVolumeByOffset(cylinderRadius, cylinderHigh, sphereRadius, 0, angle);
                    if (volume == bottomVolume)
                    {
                        level = totalHeight - cylinderRadius * tan;
                    }
                    else if (volume > bottomVolume)
                    {
                        double offset = interationCalculate.GetCylinderSphereHeightByOffset(cylinderRadius, cylinderHigh, sphereRadius, 0, cylinderRadius, angle, volume, IteratorTimes);
                        level = totalHeight + (offset - cylinderRadius) * tan;
                    }
                    else
                    {
                        // Depth of the sphere segment whose surface meets the cylinder-sphere
                        // joint on its upper side, as the exact case below shows (level neckHeight
                        // + sphereRadius - rc × tan). Example sphereRadius 5, cylinderRadius 3,
                        // angle π/4: (4 - 3) × 0.7071 + 5 ≈ 5.71.
                        double segmentHeight = (neckHeight / tan - cylinderRadius) * Math.Sin(angle) + sphereRadius;
                        double segmentVolume = mathFormular.GetSphereSegmentVolume(sphereRadius, segmentHeight);
                        if (volume == segmentVolume)
                        {
                            level = neckHeight + sphereRadius - cylinderRadius * tan;
                        }
                        else if (volume > segmentVolume)
                        {
                            // Between that and bottomVolume the upper contact lies inside the
                            // cylinder: its height in [0, cylinderHigh] is solved and placed above
                            // the joint at neckHeight + sphereRadius.
                            double cylinderLevel = interationCalculate.GetCylinderSphereHeight(cylinderRadius, cylinderHigh, sphereRadius, 0, cylinderHigh, angle, volume, IteratorTimes);
                            level = neckHeight + sphereRadius + cylinderLevel - cylinderRadius * tan;
                        }
                        else
                        {
                            // Only the sphere is wet: depth - sphereRadius is the surface's
                            // vertical distance from the centre, dividing by cos(angle) gives
                            // where that horizontal plane crosses the axis, and adding
                            // sphereRadius measures it from the sphere's bottom; depth 5 with
                            // radius 5 gives level 5.
                            level = (interationCalculate.GetSphereSegmentHeight(sphereRadius, 0, 2 * sphereRadius, volume, IteratorTimes) - sphereRadius) / Math.Cos(angle) + sphereRadius;
                        }
                    }
                }
                // Maps level -sphereRadius × tan to 0 and totalHeight + sphereRadius × tan to 1.
                return (sphereRadius * tan + level) / (totalHeight + 2 * sphereRadius * tan);
            }
            // Past π/2 the empty remainder is solved at π - angle and flipped; volumes are
            // positive here because full volumes returned above.
            double emptyLevel = GetCylinderAndSphereLevelByCylinder(cylinderRadius, cylinderHigh, sphereRadius, totalVolume - volume, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Same sphere-and-cylinder shape read from the cylinder end, delegating to
        /// GetCylinderAndSphereLevelByCylinder: π/2 as is, below π/2 (angle 0 included) by the
        /// flipped empty volume, above π/2 by the supplement. Parameter order differs: sphereRadius
        /// comes first.
        /// </summary>
        internal double GetSphereAndCylinderLevel(double sphereRadius, double cylinderRadius, double cylinderHigh, double volume, double angle)
        {
            if (0 >= cylinderRadius || 0 >= sphereRadius || 0 >= cylinderHigh || 0 >= volume)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double sphereVolume = mathFormular.GetSphereVolume(sphereRadius);
            double totalVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh) + sphereVolume;
            if (volume >= totalVolume)
            {
                return 1;
            }
            if (HalfPi == angle)
            {
                return GetCylinderAndSphereLevelByCylinder(cylinderRadius, cylinderHigh, sphereRadius, volume, angle);
            }
            if (HalfPi > angle)
            {
                return 1 - GetCylinderAndSphereLevelByCylinder(cylinderRadius, cylinderHigh, sphereRadius, totalVolume - volume, angle);
            }
            return GetCylinderAndSphereLevelByCylinder(cylinderRadius, cylinderHigh, sphereRadius, volume, Math.PI - angle);
        }

        /// <summary>
        /// Level within the sphere part alone, counted against sphereHeight, the sphere's extent
        /// from its bottom to the joint circle, rather than the full diameter.
        /// </summary>
        internal double GetCylinderAndSphereLevelBySphere(double cylinderRadius, double sphereRadius, double volume, double angle)
        {
            if (0 >= cylinderRadius || 0 >= sphereRadius || 0 >= volume)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double sphereVolume = mathFormular.GetSphereVolume(sphereRadius);
            double sphereHeight = Math.Sqrt(sphereRadius * sphereRadius - cylinderRadius * cylinderRadius) + sphereRadius;
            // Capacity here is the whole sphere volume, so volumes from the sphere volume up clamp
            // to 1 even though sphereHeight is shorter than the diameter.
            if (volume >= sphereVolume)
            {
                return 1;
            }
            // The segment depth is solved once over [0, 2 × sphereRadius] before branching,
            // because each angle case below only rescales it.
            double height = interationCalculate.GetSphereSegmentHeight(sphereRadius, 0, 2 * sphereRadius, volume, IteratorTimes);
            // Upright and upside down both divide the depth by sphereHeight; lying down divides by
            // the diameter.
            if (0 == angle)
            {
                return height / sphereHeight;
            }
            if (HalfPi == angle)
            {
                return height / (2 * sphereRadius);
            }
            if (Math.PI == angle)
            {
                return height / sphereHeight;
            }
            if (HalfPi > angle)
            {
                double tan = Math.Tan(angle);
                // Example sphereRadius 5, angle π/4, depth 6: (6 - 5)/0.7071 + 5 ≈ 6.41 along the
                // axis.
                double level = (height - sphereRadius) / Math.Cos(angle) + sphereRadius;
                return (sphereRadius * tan + level) / (sphereHeight + 2 * sphereRadius * tan);
            }
            // Past π/2 the same conversion uses the supplement with the centre offset reversed, so
            // a depth above sphereRadius now lowers the level.
            double supplement = Math.PI - angle;
            double supplementTan = Math.Tan(supplement);
            double supplementLevel = sphereRadius - (height - sphereRadius) / Math.Cos(supplement);
            return (sphereRadius * supplementTan + supplementLevel) / (sphereHeight + 2 * sphereRadius * supplementTan);
        }

        /// <summary>
        /// Level for a cylinder of radius r and length h joined to the narrow end of a round table
        /// running from R at its base to r over H, with the R end at the bottom at angle 0. Besides
        /// the size guards, r must be smaller than R.
        /// </summary>
        internal double GetCylinderAndRoundTableLevelByCylinder(double r, double h, double R, double H, double v, double angle)
        {
            if (0 >= R || 0 >= r || 0 >= H || 0 >= h || 0 >= v || r >= R)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double cylinderVolume = mathFormular.GetCylinderVolumeByRadius(r, h);
            double roundTableVolume = mathFormular.GetRoundTableVolume(r, R, H);
            double totalVolume = cylinderVolume + roundTableVolume;
            double totalHeight = H + h;
            if (v >= totalVolume)
            {
                return 1;
            }
            // Upright: the round table fills first, its height found from the R end by volume,
            // then the cylinder's filled height is stacked on H.
            if (0 == angle)
            {
                double height = 0;
                if (v == roundTableVolume)
                {
                    height = H;
                }
                else if (v < roundTableVolume)
                {
                    double ratio = (R - r) / H;
                    height = selfFormular.GetRoundTableHeight(R, v, ratio);
                }
                else
                {
                    height = H + mathFormular.GetCylinderHeightByVolume(r, v - roundTableVolume);
                }
                return height / totalHeight;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                double halfVolume = 0.5 * totalVolume;
                // Approximate rather than == decides the half-capacity case here.
                if (MathFormular.Approximate(halfVolume, v))
                {
                    offset = 0;
                }
                else
                {
                    // segmentVolume is the volume at which the offset is -r, the cylinder's lower
                    // wall line; the cases below it match GetInverstedRoundTableLevel, except the
                    // middle solver also covers the cylinder.
                    double segmentVolume = selfFormular.GetRoundTableSegmentVolumeByIntgeral(r, R, H, angle);
                    double ratio = (R - r) / H;
                    if (v < halfVolume)
                    {
                        if (v == segmentVolume)
                        {
                            offset = -r;
                        }
                        else if (v < segmentVolume)
                        {
                            offset = interationCalculate.GetRoundTableHeightByHalfPi(R, ratio, 0, H, v, IteratorTimes) * ratio - R;
                        }
                        else
                        {
                            offset = interationCalculate.GetCylinderRoundTableHeightByOffset(r, h, R, H, 0, r, angle, v, IteratorTimes) - r;
                        }
                    }
                    else
                    {
                        // Mirrors the boundary at offset +r: table minus the part below -r plus
                        // the whole cylinder, which equals the capacity minus segmentVolume.
                        double upperVolume = roundTableVolume - segmentVolume + cylinderVolume;
                        if (v == upperVolume)
                        {
                            offset = r;
                        }
                        else if (v > upperVolume)
                        {
                            // Above offset +r only part of the wide end is still empty; its height
                            // gives offset R - height × ratio, from R at height 0 to r at height
                            // H.
                            double height = interationCalculate.GetRoundTableHeightByHalfPi(R, ratio, 0, H, totalVolume - v, IteratorTimes);
                            offset = R - height * ratio;
                        }
                        else
                        {
                            offset = interationCalculate.GetCylinderRoundTableHeightByOffset(r, h, R, H, r, 2 * r, angle, v, IteratorTimes) - r;
                        }
                    }
                }
                return (offset + R) / (2 * R);
            }
            if (Math.PI == angle)
            {
                // Upside down the cylinder is lowest; empty height H means the table is empty, and
                // below the cylinder volume the cylinder's empty length is added on top of H.
                double emptyHeight = 0;
                if (v == cylinderVolume)
                {
                    emptyHeight = H;
                }
                else if (v < cylinderVolume)
                {
                    emptyHeight = H + mathFormular.GetCylinderHeightByVolume(r, cylinderVolume - v);
                }
                else
                {
                    double ratio = (R - r) / H;
                    emptyHeight = selfFormular.GetRoundTableHeight(R, roundTableVolume - (v - cylinderVolume), ratio);
                }
                return (totalHeight - emptyHeight) / totalHeight;
            }
            if (HalfPi > angle)
            {
                double level = 0;
                double tan = Math.Tan(angle);
                // fullBottomVolume, from ShapeGroupVolume, is where level = H + h - r × tan, so
                // the upper contact just reaches the cylinder's open rim.
                double fullBottomVolume = shapeGroupVolume.GetCylinderAndRoundTableVolume(r, h, R, H, angle);
                if (v == fullBottomVolume)
                {
                    level = H + h - r * tan;
                }
                else if (v < fullBottomVolume)
                {
                    // bottomVolume is where the upper contact reaches the joint at H; below it
                    // only the table is solved, above it the contact height inside the cylinder in
                    // [0, h].
                    double bottomVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, H, 0, angle);
                    if (v == bottomVolume)
                    {
                        level = H - r * tan;
                    }
                    else if (v < bottomVolume)
                    {
                        double ratio = (R - r) / H;
                        // height is the upper contact measured from the R end; subtracting the
                        // radius there times tan moves it onto the axis.
                        double height = interationCalculate.GetRoundTableHeight(R, ratio, 0, H, angle, v, IteratorTimes);
                        level = height - (R - height * ratio) * tan;
                    }
                    else
                    {
                        level = interationCalculate.GetCylinderRoundTableHeightByHigh(r, R, H, 0, h, angle, v, IteratorTimes) + H - r * tan;
                    }
                }
                else
                {
                    // Above fullBottomVolume the surface crosses the open end; midVolume is
                    // crossing offset r (level H + h), and the two solvers search offsets [0, r]
                    // and [r, 2r].
                    double midVolume = selfFormular.GetCylinderAndRoundTableVolumeBySagitta(r, h, R, H, r, angle);
                    if (v == midVolume)
                    {
                        level = H + h;
                    }
                    else if (v < midVolume)
                    {
                        level = (interationCalculate.GetCylinderRoundTableHeightByOffset(r, h, R, H, 0, r, angle, v, IteratorTimes) - r) * tan + h + H;
                    }
                    else
                    {
                        level = (interationCalculate.GetCylinderRoundTableHeightByOffset(r, h, R, H, r, 2 * r, angle, v, IteratorTimes) - r) * tan + h + H;
                    }
                }
                // Spans level -R × tan to totalHeight + R × tan. Example r = 1, R = 2, H = 2, h =
                // 2, tan = 1: span -2 to 6, and level 2 gives (2 + 2)/8 = 0.5.
                return (R * tan + level) / (totalHeight + 2 * R * tan);
            }
            // Past π/2 the empty remainder is solved at the supplement and flipped.
            double emptyLevel = GetCylinderAndRoundTableLevelByCylinder(r, h, R, H, totalVolume - v, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Level within a round table alone, R end at the bottom at angle 0, with the same cases as
        /// GetCylinderAndRoundTableLevelByCylinder but without the cylinder's volume or length.
        /// </summary>
        internal double GetCylinderAndRoundTableLevelByRoundTable(double R, double H, double r, double v, double angle)
        {
            if (0 >= R || 0 >= r || 0 >= H || 0 >= v || r >= R)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double totalVolume = mathFormular.GetRoundTableVolume(r, R, H);
            if (v >= totalVolume)
            {
                return 1;
            }
            // Upright the table's height from the R end by volume gives the level directly.
            if (0 == angle)
            {
                double ratio = (R - r) / H;
                return selfFormular.GetRoundTableHeight(R, v, ratio) / H;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                double halfVolume = 0.5 * totalVolume;
                if (MathFormular.Approximate(halfVolume, v))
                {
                    offset = 0;
                }
                else
                {
                    double segmentVolume = selfFormular.GetRoundTableSegmentVolumeByIntgeral(r, R, H, angle);
                    double ratio = (R - r) / H;
                    if (v < halfVolume)
                    {
                        if (v == segmentVolume)
                        {
                            offset = -r;
                        }
                        else if (v < segmentVolume)
                        {
                            offset = interationCalculate.GetRoundTableHeightByHalfPi(R, ratio, 0, H, v, IteratorTimes) * ratio - R;
                        }
                        else
                        {
                            offset = interationCalculate.GetRoundTableSagitta(r, R, H, 0, r, angle, v, IteratorTimes) - r;
                        }
                    }
                    else
                    {
                        double upperVolume = totalVolume - segmentVolume;
                        if (v == upperVolume)
                        {
                            offset = r;
                        }
                        else if (v > upperVolume)
                        {
                            double height = interationCalculate.GetRoundTableHeightByHalfPi(R, ratio, 0, H, totalVolume - v, IteratorTimes);
                            offset = R - height * ratio;
                        }
                        else
                        {
                            offset = interationCalculate.GetRoundTableSagitta(r, R, H, r, 2 * r, angle, v, IteratorTimes) - r;
                        }
                    }
                }
                return (offset + R) / (2 * R);
            }
            // Upside down the R end is on top, so the empty remainder's height is measured from
            // it.
            if (Math.PI == angle)
            {
                double emptyHeight = 0;
                if (v == totalVolume)
                {
                    emptyHeight = 0;
                }
                else
                {
                    double ratio = (R - r) / H;
                    emptyHeight = selfFormular.GetRoundTableHeight(R, totalVolume - v, ratio);
                }
                return (H - emptyHeight) / H;
            }
            if (HalfPi > angle)
            {
                double level = 0;
                // level spans -R × tan to H + R × tan; the boundary volumes at r, 0 and 2r on the
                // r end each fix level at H minus, at, or plus r × tan.
                double tan = Math.Tan(angle);
                double midVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, H, r, angle);
                if (v == midVolume)
                {
                    level = H - r * tan;
                }
                else if (v < midVolume)
                {
                    double bottomVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, H, 0, angle);
                    if (v == bottomVolume)
                    {
                        level = H - r * tan;
                    }
                    else if (v < bottomVolume)
                    {
                        double ratio = (R - r) / H;
                        // Smallest volumes: the upper contact height from the R end minus the
                        // radius there times tan.
                        double height = interationCalculate.GetRoundTableHeight(R, ratio, 0, H, angle, v, IteratorTimes);
                        level = height - (R - height * ratio) * tan;
                    }
                    else
                    {
                        double sagitta = interationCalculate.GetRoundTableSagitta(r, R, H, 0, r, angle, v, IteratorTimes);
                        // Sagitta in [0, r]: level = H - (r - sagitta) × tan, from H - r × tan at
                        // 0 up to H at r.
                        level = H - (r - sagitta) * tan;
                    }
                }
                else
                {
                    double topVolume = selfFormular.GetRoundTableVolumeWithAngle(r, R, H, 2 * r, angle);
                    if (v == topVolume)
                    {
                        level = H - r * tan;
                    }
                    else if (v < topVolume)
                    {
                        // Sagitta in [r, 2r]: level = H + (sagitta - r) × tan, from H up to H + r
                        // × tan.
                        double sagitta = interationCalculate.GetRoundTableSagitta(r, R, H, r, 2 * r, angle, v, IteratorTimes);
                        level = H + (sagitta - r) * tan;
                    }
                    else
                    {
                        double ratio = (R - r) / H;
                        // Nearly full: the empty remainder is solved as a height, and level is
                        // rebuilt from it and the radius R - height × ratio there.
                        double height = interationCalculate.GetRoundTableHeight(R, ratio, 0, H, angle, totalVolume - v, IteratorTimes);
                        level = height + (R - height * ratio) * tan;
                    }
                }
                // Maps level -R × tan to 0 and H + R × tan to 1.
                return (R * tan + level) / (H + 2 * R * tan);
            }
            // Past π/2 the empty remainder is solved at π - angle and flipped.
            double emptyLevel = GetCylinderAndRoundTableLevelByRoundTable(R, H, r, totalVolume - v, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Level for three parts along the axis at angle 0, bottom to top: a cylinder of radius R
        /// and length H, a round table narrowing from R to r over RH, and a cylinder of radius r
        /// and length h.
        /// </summary>
        internal double GetCylinderAndRoundTableAndCylinderLevelByCylinder(double r, double h, double R, double RH, double H, double v, double angle)
        {
            if (0 >= R || 0 >= r || 0 >= H || 0 >= h || 0 >= v || r >= R || 0 >= RH)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double topCylinderVolume = mathFormular.GetCylinderVolumeByRadius(r, h);
            double roundTableVolume = mathFormular.GetRoundTableVolume(r, R, RH);
            double bottomCylinderVolume = mathFormular.GetCylinderVolumeByRadius(R, H);
            double totalVolume = topCylinderVolume + roundTableVolume + bottomCylinderVolume;
            double totalHeight = h + RH + H;
            if (v >= totalVolume)
            {
                return 1;
            }
            // Upright the parts fill bottom to top; the top cylinder is handled from its end,
            // subtracting its empty height from totalHeight.
            if (0 == angle)
            {
                double height = 0;
                double lowerVolume = roundTableVolume + bottomCylinderVolume;
                if (v == lowerVolume)
                {
                    height = RH + H;
                }
                else if (v < lowerVolume)
                {
                    if (v == bottomCylinderVolume)
                    {
                        height = H;
                    }
                    else if (v < bottomCylinderVolume)
                    {
                        height = mathFormular.GetCylinderHeightByVolume(R, v);
                    }
                    else
                    {
                        double ratio = (R - r) / RH;
                        // GetRoundTableHeight receives the volume above the bottom cylinder.
                        height = H + selfFormular.GetRoundTableHeight(R, v - bottomCylinderVolume, ratio);
                    }
                }
                else
                {
                    height = totalHeight - mathFormular.GetCylinderHeightByVolume(r, totalVolume - v);
                }
                return height / totalHeight;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                // sideVolume is the volume at offset -r, the narrow cylinder's lower wall line;
                // below it only the wide cylinder and the table are wet, and a table height in [0,
                // RH] gives offset -(R - height × ratio), from -R at 0 to -r at RH.
                double sideVolume = selfFormular.GetRoundTableAndCylinderVolume(r, RH, R, H, 0, angle);
                if (MathFormular.Approximate(v, sideVolume))
                {
                    offset = -r;
                }
                else if (v < sideVolume)
                {
                    double ratio = (R - r) / RH;
                    double height = interationCalculate.GetRoundTableAndCylinderHeight(R, H, ratio, 0, RH, angle, v, IteratorTimes);
                    offset = -(R - height * ratio);
                }
                else
                {
                    // Mirrors sideVolume at offset +r; between the two lines one sagitta search
                    // spans the whole [0, 2r] of the narrow part.
                    double upperVolume = totalVolume - sideVolume;
                    if (v == upperVolume)
                    {
                        offset = r;
                    }
                    else if (v < upperVolume)
                    {
                        offset = interationCalculate.GetCylinderAndRoundTableAndCylinderSagitta(r, h, R, RH, H, 0, 2 * r, angle, v, IteratorTimes) - r;
                    }
                    else
                    {
                        double ratio = (R - r) / RH;
                        // Above offset +r the empty remainder is solved as a table height and
                        // mirrored to R - height × ratio.
                        double height = interationCalculate.GetRoundTableAndCylinderHeight(R, H, ratio, 0, RH, angle, totalVolume - v, IteratorTimes);
                        offset = R - height * ratio;
                    }
                }
                return (offset + R) / (2 * R);
            }
            if (Math.PI == angle)
            {
                double emptyHeight = 0;
                // Upside down the narrow cylinder is lowest and the wide cylinder's end is on top;
                // emptyHeight is measured from that end, so empty height H means the wide cylinder
                // is empty.
                double upperVolume = topCylinderVolume + roundTableVolume;
                if (v == upperVolume)
                {
                    emptyHeight = H;
                }
                else if (v < upperVolume)
                {
                    if (v == topCylinderVolume)
                    {
                        emptyHeight = H + RH;
                    }
                    else if (v < topCylinderVolume)
                    {
                        emptyHeight = totalHeight - mathFormular.GetCylinderHeightByVolume(r, v);
                    }
                    else
                    {
                        double ratio = (R - r) / RH;
                        emptyHeight = H + selfFormular.GetRoundTableHeight(R, roundTableVolume - (v - topCylinderVolume), ratio);
                    }
                }
                else
                {
                    emptyHeight = mathFormular.GetCylinderHeightByVolume(R, totalVolume - v);
                }
                return (totalHeight - emptyHeight) / totalHeight;
            }
            // Tilted below π/2 the volume is tested against a nested chain of boundaries
            // (midVolume, lowVolume, lowerVolume, bottomVolume) that fix level at totalHeight,
            // totalHeight - r × tan, H + RH - r × tan and H - R × tan, so one solver runs per
            // call.
            if (HalfPi > angle)
            {
                double level = 0;
                double tan = Math.Tan(angle);
                double midVolume = selfFormular.GetCylinderAndRoundTableAndCylinderVolumeBySagitta(r, h, R, RH, H, r, angle);
                if (v == midVolume)
                {
                    level = totalHeight;
                }
                else if (v < midVolume)
                {
                    double lowVolume = selfFormular.GetCylinderAndRoundTableAndCylinderVolumeBySagitta(r, h, R, RH, H, 0, angle);
                    if (v == lowVolume)
                    {
                        level = totalHeight - r * tan;
                    }
                    else if (v < lowVolume)
                    {
                        double lowerVolume = selfFormular.GetRoundTableAndCylinderVolume(r, RH, R, H, 0, angle);
                        if (v == lowerVolume)
                        {
                            level = H + RH - r * tan;
                        }
                        else if (v < lowerVolume)
                        {
                            double bottomVolume = selfFormular.GetCylinderVolume(R, H, angle);
                            if (v == bottomVolume)
                            {
                                level = H - R * tan;
                            }
                            else if (v < bottomVolume)
                            {
                                // Below bottomVolume only the wide cylinder is wet: its upper
                                // contact in [0, H] minus R × tan.
                                level = interationCalculate.GetCylinderHeightByHigh(R, 0, H, angle, v, IteratorTimes) - R * tan;
                            }
                            else
                            {
                                double ratio = (R - r) / RH;
                                // Upper contact inside the table: height above H, converted to the
                                // axis through the radius R - height × ratio at that height.
                                double height = interationCalculate.GetRoundTableAndCylinderHeight(R, H, ratio, 0, RH, angle, v, IteratorTimes);
                                double levelRadius = R - height * ratio;
                                level = height + H - levelRadius * tan;
                            }
                        }
                        else
                        {
                            // Upper contact inside the narrow cylinder: its height in [0, h]
                            // placed above RH + H.
                            level = interationCalculate.GetCylinderAndRoundTableAndCylinderHeight(r, R, RH, H, 0, h, angle, v, IteratorTimes) + RH + H - r * tan;
                        }
                    }
                    else
                    {
                        // Sagitta on the narrow end in [0, r]: level from totalHeight - r × tan up
                        // to totalHeight.
                        double sagitta = interationCalculate.GetCylinderAndRoundTableAndCylinderSagitta(r, h, R, RH, H, 0, r, angle, v, IteratorTimes);
                        level = totalHeight - (r - sagitta) * tan;
                    }
                }
                else
                {
                    // topVolume, sagitta 2r, puts level at totalHeight + r × tan.
                    double topVolume = selfFormular.GetCylinderAndRoundTableAndCylinderVolumeBySagitta(r, h, R, RH, H, 2 * r, angle);
                    if (v == topVolume)
                    {
                        level = totalHeight + r * tan;
                    }
                    else if (v < topVolume)
                    {
                        double sagitta = interationCalculate.GetCylinderAndRoundTableAndCylinderSagitta(r, h, R, RH, H, r, 2 * r, angle, v, IteratorTimes);
                        level = totalHeight - (r - sagitta) * tan;
                    }
                    else
                    {
                        // Beyond topVolume the narrow cylinder's full volume is subtracted and the
                        // rest solved as a table-plus-cylinder sagitta in [2r, r + R]; sagitta r +
                        // R gives totalHeight + R × tan, the full mark.
                        double sagitta = interationCalculate.GetRoundTableAndCylinderHeightBySagitta(r, RH, R, H, 2 * r, r + R, angle, v - topCylinderVolume, IteratorTimes);
                        level = h + RH + H + (sagitta - r) * tan;
                    }
                }
                // Maps level -R × tan to 0 and totalHeight + R × tan to 1.
                return (level + R * tan) / (totalHeight + 2 * R * tan);
            }
            // Past π/2 the empty remainder is solved at the supplement and flipped.
            double emptyLevel = GetCylinderAndRoundTableAndCylinderLevelByCylinder(r, h, R, RH, H, totalVolume - v, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Level for the round table on the wide cylinder alone, totalHeight RH + H; cases follow
        /// the three-part method without the top cylinder. Parameters come as (r, RH, R, H, v,
        /// angle).
        /// </summary>
        internal double GetCylinderAndRoundTableAndCylinderLevelByRoundTable(double r, double RH, double R, double H, double v, double angle)
        {
            if (0 >= R || 0 >= r || 0 >= H || 0 >= v || r >= R || 0 >= RH)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double roundTableVolume = mathFormular.GetRoundTableVolume(r, R, RH);
            double cylinderVolume = mathFormular.GetCylinderVolumeByRadius(R, H);
            double totalVolume = roundTableVolume + cylinderVolume;
            double totalHeight = RH + H;
            if (v >= totalVolume)
            {
                return 1;
            }
            // Upright the wide cylinder fills first, then the table's height from its R end is
            // stacked on H.
            if (0 == angle)
            {
                double height = 0;
                if (v == cylinderVolume)
                {
                    height = H;
                }
                else if (v < cylinderVolume)
                {
                    height = mathFormular.GetCylinderHeightByVolume(R, v);
                }
                else
                {
                    double ratio = (R - r) / RH;
                    height = H + selfFormular.GetRoundTableHeight(R, v - cylinderVolume, ratio);
                }
                return height / totalHeight;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                double sideVolume = selfFormular.GetRoundTableAndCylinderVolume(r, RH, R, H, 0, angle);
                // Approximate rather than == catches volumes near sideVolume, the volume at offset
                // -r.
                if (MathFormular.Approximate(v, sideVolume))
                {
                    offset = -r;
                }
                else if (v < sideVolume)
                {
                    double ratio = (R - r) / RH;
                    double height = interationCalculate.GetRoundTableAndCylinderHeight(R, H, ratio, 0, RH, angle, v, IteratorTimes);
                    offset = -(R - height * ratio);
                }
                else
                {
                    double upperVolume = totalVolume - sideVolume;
                    if (v == upperVolume)
                    {
                        offset = r;
                    }
                    else if (v < upperVolume)
                    {
                        // Between offsets -r and +r a single sagitta search covers [0, 2r].
                        offset = interationCalculate.GetRoundTableAndCylinderVolumeSagitta(r, RH, R, H, 0, 2 * r, angle, v, IteratorTimes) - r;
                    }
                    else
                    {
                        double ratio = (R - r) / RH;
                        double height = interationCalculate.GetRoundTableAndCylinderHeight(R, H, ratio, 0, RH, angle, totalVolume - v, IteratorTimes);
                        offset = R - height * ratio;
                    }
                }
                return (offset + R) / (2 * R);
            }
            if (Math.PI == angle)
            {
                double emptyHeight = 0;
                // Upside down the table is lowest: empty height H means the cylinder is empty, and
                // the table's empty height from its R end adds to H.
                if (v == roundTableVolume)
                {
                    emptyHeight = H;
                }
                else if (v < roundTableVolume)
                {
                    double ratio = (R - r) / RH;
                    double height = selfFormular.GetRoundTableHeight(R, roundTableVolume - v, ratio);
                    emptyHeight = H + height;
                }
                else
                {
                    emptyHeight = mathFormular.GetCylinderHeightByVolume(R, totalVolume - v);
                }
                return (totalHeight - emptyHeight) / totalHeight;
            }
            if (HalfPi > angle)
            {
                double level = 0;
                double tan = Math.Tan(angle);
                // Boundary volumes with the fourth argument r, 0 and 2r, plus the wide cylinder's
                // bottomVolume, fix the level at known values; volumes between them are solved.
                double midVolume = selfFormular.GetRoundTableAndCylinderVolume(r, RH, R, H, r, angle);
                if (v == midVolume)
                {
                    level = totalHeight;
                }
                else if (v < midVolume)
                {
                    double lowVolume = selfFormular.GetRoundTableAndCylinderVolume(r, RH, R, H, 0, angle);
                    if (v == lowVolume)
                    {
                        level = totalHeight - r * tan;
                    }
                    else if (v < lowVolume)
                    {
                        double bottomVolume = selfFormular.GetCylinderVolume(R, H, angle);
                        if (v == bottomVolume)
                        {
                            level = H - R * tan;
                        }
                        else if (v < bottomVolume)
                        {
                            level = interationCalculate.GetCylinderHeightByHigh(R, 0, H, angle, v, IteratorTimes) - R * tan;
                        }
                        else
                        {
                            double ratio = (R - r) / RH;
                            double height = interationCalculate.GetRoundTableAndCylinderHeight(R, H, ratio, 0, RH, angle, v, IteratorTimes);
                            double levelRadius = R - height * ratio;
                            level = height + H - levelRadius * tan;
                        }
                    }
                    else
                    {
                        // Sagitta in [0, r]: level = totalHeight + (sagitta - r) × tan, from
                        // totalHeight - r × tan up to totalHeight.
                        double sagitta = interationCalculate.GetRoundTableAndCylinderHeightBySagitta(r, RH, R, H, 0, r, angle, v, IteratorTimes);
                        level = totalHeight + (sagitta - r) * tan;
                    }
                }
                else
                {
                    double topVolume = selfFormular.GetRoundTableAndCylinderVolume(r, RH, R, H, 2 * r, angle);
                    if (v == topVolume)
                    {
                        level = totalHeight + r * tan;
                    }
                    else if (v < topVolume)
                    {
                        double sagitta = interationCalculate.GetRoundTableAndCylinderHeightBySagitta(r, RH, R, H, r, 2 * r, angle, v, IteratorTimes);
                        level = totalHeight + (sagitta - r) * tan;
                    }
                    else
                    {
                        // Past topVolume the same sagitta solver runs over [2r, r + R] with the
                        // whole volume, since no narrow cylinder is subtracted here; sagitta r + R
                        // gives the full mark.
                        double sagitta = interationCalculate.GetRoundTableAndCylinderHeightBySagitta(r, RH, R, H, 2 * r, r + R, angle, v, IteratorTimes);
                        level = totalHeight + (sagitta - r) * tan;
                    }
                }
                // Maps level -R × tan to 0 and totalHeight + R × tan to 1.
                return (level + R * tan) / (totalHeight + 2 * R * tan);
            }
            double emptyLevel = GetCylinderAndRoundTableAndCylinderLevelByRoundTable(r, RH, R, H, totalVolume - v, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Level for a cone with its apex at the bottom at angle 0, base radius r, height h. ratio
        /// = r / h is the radius gained per unit of height from the apex; r = 2, h = 4 gives 0.5.
        /// </summary>
        internal double GetInverstedConeLevel(double r, double h, double v, double angle)
        {
            if (0 >= r || 0 >= h || 0 >= v)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double coneVolume = mathFormular.GetConeVolume(r, h);
            if (v >= coneVolume)
            {
                return 1;
            }
            double ratio = r / h;
            if (0 == angle)
            {
                return interationCalculate.GetIConeHeight(ratio, 0, h, v, IteratorTimes) / h;
            }
            if (HalfPi == angle)
            {
                // Lying down the cone is mirror-symmetric about the horizontal plane through its
                // axis, so half the volume lies on the axis and volumes above half are solved from
                // the empty side.
                double offset = 0;
                double halfVolume = 0.5 * coneVolume;
                if (v == halfVolume)
                {
                    offset = 0;
                }
                else if (v < halfVolume)
                {
                    // offset = height × ratio - r runs from -r at height 0 to 0 at height h.
                    offset = interationCalculate.GetRoundTableHeight(r, ratio, 0, h, angle, v, IteratorTimes) * ratio - r;
                }
                else
                {
                    offset = r - interationCalculate.GetRoundTableHeight(r, ratio, 0, h, angle, coneVolume - v, IteratorTimes) * ratio;
                }
                return (offset + r) / (2 * r);
            }
            if (Math.PI == angle)
            {
                // Upside down the base is at the bottom; the round-table height search starting
                // from radius r gives the liquid height.
                return interationCalculate.GetRoundTableHeight(r, ratio, 0, h, 0, v, IteratorTimes) / h;
            }
            if (HalfPi > angle)
            {
                double level = 0;
                // midVolume (base sagitta r) fixes level h and bottomVolume (sagitta 0) fixes h -
                // r × tan; the branches between and beyond search the base sagitta.
                double midVolume = selfFormular.GetInvertedConeVolumeWithAngle(r, h, r, angle);
                double tan = Math.Tan(angle);
                if (v == midVolume)
                {
                    level = h;
                }
                else if (v < midVolume)
                {
                    double bottomVolume = selfFormular.GetInvertedConeVolumeWithAngle(r, h, 0, angle);
                    if (v == bottomVolume)
                    {
                        level = h - r * tan;
                    }
                    else if (v < bottomVolume)
                    {
                        // Below bottomVolume only the apex side is wet: the upper contact height
                        // gives radius height × ratio, and subtracting that times tan moves it
                        // onto the axis.
                        double height = interationCalculate.GetInverstedConeHeight(ratio, 0, h, angle, v, IteratorTimes);
                        double levelRadius = height * ratio;
                        level = height - levelRadius * tan;
                    }
                    else
                    {
                        // Sagitta in [0, r]: level from h - r × tan up to h.
                        double sagitta = interationCalculate.GetInverstedConeSagitta(r, h, 0, r, angle, v, IteratorTimes);
                        level = h - (r - sagitta) * tan;
                    }
                }
                else
                {
                    // Sagitta in [r, 2r]: level from h up to h + r × tan, the full mark.
                    level = (interationCalculate.GetInverstedConeSagitta(r, h, r, 2 * r, angle, v, IteratorTimes) - r) * tan + h;
                }
                // Example r = 1, h = 3, tan = 1: span -1 to 4, so level 1.5 gives 2.5/5 = 0.5.
                return (level + r * tan) / (h + 2 * r * tan);
            }
            // Past π/2 the empty remainder is solved at the supplement and flipped.
            double emptyLevel = GetInverstedConeLevel(r, h, coneVolume - v, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Level for a cone with its base at the bottom at angle 0, built on the inverted cone: the
        /// upright and upside-down solvers swap, π/2 is solved the same way, and other tilts go to
        /// GetInverstedConeLevel through the flipped empty volume below π/2 or the supplement above
        /// it.
        /// </summary>
        internal double GetConeLevel(double r, double h, double v, double angle)
        {
            if (0 >= r || 0 >= h || 0 >= v)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double coneVolume = mathFormular.GetConeVolume(r, h);
            if (v >= coneVolume)
            {
                return 1;
            }
            double ratio = r / h;
            if (0 == angle)
            {
                return interationCalculate.GetRoundTableHeight(r, ratio, 0, h, 0, v, IteratorTimes) / h;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                double halfVolume = 0.5 * coneVolume;
                if (v == halfVolume)
                {
                    offset = 0;
                }
                else if (v < halfVolume)
                {
                    offset = interationCalculate.GetRoundTableHeight(r, ratio, 0, h, angle, v, IteratorTimes) * ratio - r;
                }
                else
                {
                    offset = r - interationCalculate.GetRoundTableHeight(r, ratio, 0, h, angle, coneVolume - v, IteratorTimes) * ratio;
                }
                return (offset + r) / (2 * r);
            }
            if (Math.PI == angle)
            {
                return interationCalculate.GetIConeHeight(ratio, 0, h, v, IteratorTimes) / h;
            }
            if (HalfPi > angle)
            {
                return 1 - GetInverstedConeLevel(r, h, coneVolume - v, angle);
            }
            return GetInverstedConeLevel(r, h, v, Math.PI - angle);
        }

        /// <summary>
        /// Level for three parts at angle 0, bottom to top: a cone apex down, a round table
        /// widening... toward cylinderRadius over roundTableHigh from the cone's radius, and a
        /// cylinder. Unlike most methods the volume is not checked for being positive.
        /// </summary>
        internal double GetCylinderAndRoundTableAndConeLevelCylinder(double cylinderRadius, double cylinderHigh, double roundTableRadius, double roundTableHigh, double coneRadius, double coneHigh, double volume, double angle)
        {
            if (0 >= coneRadius || 0 >= coneHigh || 0 >= roundTableRadius || 0 >= roundTableHigh || 0 >= cylinderRadius || 0 >= cylinderHigh)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            // The cone must meet the round table at the same radius; exact != on doubles returns 0
            // for any other pairing, even one that differs only by rounding.
            if (coneRadius != roundTableRadius)
            {
                return 0;
            }
            double cylinderVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
            double roundTableVolume = mathFormular.GetRoundTableVolume(cylinderRadius, roundTableRadius, roundTableHigh);
            double coneVolume = mathFormular.GetConeVolume(coneRadius, coneHigh);
            double totalVolume = cylinderVolume + roundTableVolume + coneVolume;
            double totalHeight = cylinderHigh + roundTableHigh + coneHigh;
            if (volume >= totalVolume)
            {
                return 1;
            }
            if (0 == angle)
            {
                double height = 0;
                // Upright the cone fills first, then the table's height from its wide end, then
                // the cylinder, whose filled part is found from its empty length at the top.
                double lowerVolume = roundTableVolume + coneVolume;
                if (volume == lowerVolume)
                {
                    height = roundTableHigh + coneHigh;
                }
                else if (volume < lowerVolume)
                {
                    if (volume == coneVolume)
                    {
                        height = coneHigh;
                    }
                    else if (volume < coneVolume)
                    {
                        double coneRatio = coneRadius / coneHigh;
                        height = interationCalculate.GetInverstedConeHeight(coneRatio, 0, coneHigh, angle, volume, IteratorTimes);
                    }
                    else
                    {
                        double ratio = (roundTableRadius - cylinderRadius) / roundTableHigh;
                        height = selfFormular.GetRoundTableHeight(roundTableRadius, volume - coneVolume, ratio) + coneHigh;
                    }
                }
                else
                {
                    height = totalHeight - mathFormular.GetCylinderHeightByVolume(cylinderRadius, totalVolume - volume);
                }
                return height / totalHeight;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                double halfVolume = 0.5 * totalVolume;
                // sideVolume is the volume at offset -cylinderRadius, the cylinder's lower wall
                // line.
                double sideVolume = selfFormular.GetRoundTableAndConeVolume(cylinderRadius, roundTableHigh, coneRadius, coneHigh, 0, angle);
                if (volume == halfVolume)
                {
                    offset = 0;
                }
                else if (volume < halfVolume)
                {
                    if (volume == sideVolume)
                    {
                        offset = -cylinderRadius;
                    }
                    else if (volume < sideVolume)
                    {
                        double ratio = (roundTableRadius - cylinderRadius) / roundTableHigh;
                        // Below sideVolume only the cone and table are wet: table height 0 gives
                        // offset -coneRadius and height roundTableHigh gives -cylinderRadius,
                        // because coneRadius equals roundTableRadius by the guard above.
                        double height = interationCalculate.GetRoundTableAndConeHeight(ratio, coneRadius, coneHigh, 0, roundTableHigh, angle, volume, IteratorTimes);
                        offset = -(coneRadius - height * ratio);
                    }
                    else
                    {
                        offset = interationCalculate.GetCylinderAndRoundTableAndConeSagitta(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneHigh, 0, cylinderRadius, angle, volume, IteratorTimes) - cylinderRadius;
                    }
                }
                else
                {
                    double upperVolume = totalVolume - sideVolume;
                    if (volume == upperVolume)
                    {
                        offset = cylinderRadius;
                    }
                    else if (volume < upperVolume)
                    {
                        offset = interationCalculate.GetCylinderAndRoundTableAndConeSagitta(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneHigh, cylinderRadius, 2 * cylinderRadius, angle, volume, IteratorTimes) - cylinderRadius;
                    }
                    else
                    {
                        double ratio = (roundTableRadius - cylinderRadius) / roundTableHigh;
                        double height = interationCalculate.GetRoundTableAndConeHeight(ratio, coneRadius, coneHigh, 0, roundTableHigh, angle, totalVolume - volume, IteratorTimes);
                        offset = coneRadius - height * ratio;
                    }
                }
                // Lying down the vertical extent is the cone's diameter 2 × coneRadius.
                return (offset + coneRadius) / (2 * coneRadius);
            }
            if (Math.PI == angle)
            {
                double emptyHeight = 0;
                // Upside down the cylinder is lowest and the cone on top; emptyHeight coneHigh
                // means only the cone is empty.
                double upperVolume = roundTableVolume + cylinderVolume;
                if (volume == upperVolume)
                {
                    emptyHeight = coneHigh;
                }
                else if (volume < upperVolume)
                {
                    if (volume == cylinderVolume)
                    {
                        emptyHeight = coneHigh + roundTableHigh;
                    }
                    else if (volume < cylinderVolume)
                    {
                        emptyHeight = totalHeight - mathFormular.GetCylinderHeightByVolume(cylinderRadius, volume);
                    }
                    else
                    {
                        double ratio = (roundTableRadius - cylinderRadius) / roundTableHigh;
                        emptyHeight = selfFormular.GetRoundTableHeight(roundTableRadius, roundTableVolume - (volume - cylinderVolume), ratio) + coneHigh;
                    }
                }
                else
                {
                    double coneRatio = coneRadius / coneHigh;
                    emptyHeight = interationCalculate.GetInverstedConeHeight(coneRatio, 0, coneHigh, angle, totalVolume - volume, IteratorTimes);
                }
                return (totalHeight - emptyHeight) / totalHeight;
            }
            if (HalfPi > angle)
            {
                double level = 0;
                double tan = Math.Tan(angle);
                // Below π/2 a nested chain of boundary volumes fixes level at totalHeight,
                // totalHeight - cylinderRadius × tan, the joint below the cylinder, and coneHigh -
                // coneRadius × tan; each range between them runs one solver.
                double midVolume = selfFormular.GetCylinderAndRoundTableAndInverstedConeVolume(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneHigh, cylinderRadius, angle);
                if (volume == midVolume)
                {
                    level = totalHeight;
                }
                else if (volume < midVolume)
                {
                    double lowVolume = selfFormular.GetCylinderAndRoundTableAndInverstedConeVolume(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneHigh, 0, angle);
                    if (volume == lowVolume)
                    {
                        level = totalHeight - cylinderRadius * tan;
                    }
                    else if (volume < lowVolume)
                    {
                        // roundTableRadius here and coneRadius at sideVolume are interchangeable
                        // because the guard forces them equal.
                        double lowerVolume = selfFormular.GetRoundTableAndConeVolume(cylinderRadius, roundTableHigh, roundTableRadius, coneHigh, 0, angle);
                        if (volume == lowerVolume)
                        {
                            level = totalHeight - cylinderHigh - cylinderRadius * tan;
                        }
                        else if (volume < lowerVolume)
                        {
                            double bottomVolume = selfFormular.GetInvertedConeVolumeWithAngle(coneRadius, coneHigh, 0, angle);
                            if (volume == bottomVolume)
                            {
                                level = coneHigh - coneRadius * tan;
                            }
                            else if (volume < bottomVolume)
                            {
                                double coneRatio = coneRadius / coneHigh;
                                double height = interationCalculate.GetInverstedConeHeight(coneRatio, 0, coneHigh, angle, volume, IteratorTimes);
                                // Upper contact height from the apex minus the radius there,
                                // height × coneRatio, times tan.
                                level = height - height * coneRatio * tan;
                            }
                            else
                            {
                                double ratio = (roundTableRadius - cylinderRadius) / roundTableHigh;
                                double height = interationCalculate.GetRoundTableAndConeHeight(ratio, coneRadius, coneHigh, 0, roundTableHigh, angle, volume, IteratorTimes);
                                double levelRadius = coneRadius - height * ratio;
                                // Upper contact inside the table: height above coneHigh, converted
                                // to the axis through the radius coneRadius - height × ratio.
                                level = coneHigh + height - levelRadius * tan;
                            }
                        }
                        else
                        {
                            double height = interationCalculate.GetCylinderAndRoundTableAndConeHeight(cylinderRadius, roundTableRadius, roundTableHigh, coneHigh, 0, cylinderHigh, angle, volume, IteratorTimes);
                            // Upper contact inside the cylinder: its height in [0, cylinderHigh]
                            // placed above coneHigh + roundTableHigh.
                            level = coneHigh + roundTableHigh + height - cylinderRadius * tan;
                        }
                    }
                    else
                    {
                        double sagitta = interationCalculate.GetCylinderAndRoundTableAndConeSagitta(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneHigh, 0, cylinderRadius, angle, volume, IteratorTimes);
                        // Sagitta on the cylinder's open end in [0, cylinderRadius]: level from
                        // totalHeight - cylinderRadius × tan up to totalHeight.
                        level = totalHeight - (cylinderRadius - sagitta) * tan;
                    }
                }
                else
                {
                    double topVolume = selfFormular.GetCylinderAndRoundTableAndInverstedConeVolume(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneHigh, 2 * cylinderRadius, angle);
                    if (volume == topVolume)
                    {
                        level = totalHeight + cylinderRadius * tan;
                    }
                    else if (volume < topVolume)
                    {
                        double sagitta = interationCalculate.GetCylinderAndRoundTableAndConeSagitta(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneHigh, cylinderRadius, 2 * cylinderRadius, angle, volume, IteratorTimes);
                        level = totalHeight + (sagitta - cylinderRadius) * tan;
                    }
                    else
                    {
                        // Beyond topVolume the cylinder's full volume is subtracted and the rest
                        // solved as a table-plus-cone sagitta in [2 × cylinderRadius,
                        // cylinderRadius + coneRadius]; the upper bound gives the full mark.
                        double sagitta = interationCalculate.GetRoundTableAndConeHeightBySagitta(cylinderRadius, roundTableHigh, coneRadius, coneHigh, 2 * cylinderRadius, cylinderRadius + coneRadius, angle, volume - cylinderVolume, IteratorTimes);
                        level = totalHeight + (sagitta - cylinderRadius) * tan;
                    }
                }
                // Maps level -coneRadius × tan to 0 and totalHeight + coneRadius × tan to 1.
                return (level + coneRadius * tan) / (totalHeight + 2 * coneRadius * tan);
            }
            // Past π/2 the empty remainder is solved at the supplement and flipped.
            double emptyLevel = GetCylinderAndRoundTableAndConeLevelCylinder(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneRadius, coneHigh, totalVolume - volume, Math.PI - angle);
            return 1 - emptyLevel;
        }

        /// <summary>
        /// Same three-part shape read from the cylinder end, delegating to
        /// GetCylinderAndRoundTableAndConeLevelCylinder: π/2 as is, below π/2 through the flipped
        /// empty volume, above π/2 through the supplement.
        /// </summary>
        internal double GetConeAndRoundTableAndCylinderLevel(double coneRadius, double coneHigh, double roundTableRadius, double roundTableHigh, double cylinderRadius, double cylinderHigh, double volume, double angle)
        {
            if (0 >= coneRadius || 0 >= coneHigh || 0 >= roundTableRadius || 0 >= roundTableHigh || 0 >= cylinderRadius || 0 >= cylinderHigh)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            if (coneRadius != roundTableRadius)
            {
                return 0;
            }
            double cylinderVolume = mathFormular.GetCylinderVolumeByRadius(cylinderRadius, cylinderHigh);
            double roundTableVolume = mathFormular.GetRoundTableVolume(cylinderRadius, roundTableRadius, roundTableHigh);
            double coneVolume = mathFormular.GetConeVolume(coneRadius, coneHigh);
            double totalVolume = cylinderVolume + roundTableVolume + coneVolume;
            if (volume >= totalVolume)
            {
                return 1;
            }
            if (HalfPi == angle)
            {
                return GetCylinderAndRoundTableAndConeLevelCylinder(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneRadius, coneHigh, volume, angle);
            }
            if (HalfPi > angle)
            {
                return 1 - GetCylinderAndRoundTableAndConeLevelCylinder(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneRadius, coneHigh, totalVolume - volume, angle);
            }
            return GetCylinderAndRoundTableAndConeLevelCylinder(cylinderRadius, cylinderHigh, roundTableRadius, roundTableHigh, coneRadius, coneHigh, volume, Math.PI - angle);
        }

        /// <summary>
        /// Level for the round table on the cone without the cylinder. Parameters put angle before
        /// volume, unlike the other methods, and the recursion at the end follows that order; the
        /// volume is not checked for being positive.
        /// </summary>
        internal double GetCylinderAndRoundTableAndConeLevelByRoundTable(double r, double RH, double R, double H, double angle, double volume)
        {
            if (0 >= R || 0 >= H || 0 >= RH || 0 >= r)
            {
                return 0;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0;
            }
            double roundTableVolume = mathFormular.GetRoundTableVolume(r, R, RH);
            double coneVolume = mathFormular.GetConeVolume(R, H);
            double totalVolume = roundTableVolume + coneVolume;
            double totalHeight = RH + H;
            if (volume >= totalVolume)
            {
                return 1;
            }
            // Upright the cone fills first, then the table's height from its R end is added to H.
            if (0 == angle)
            {
                double height = 0;
                if (volume == coneVolume)
                {
                    height = H;
                }
                else if (volume < coneVolume)
                {
                    double coneRatio = R / H;
                    height = interationCalculate.GetInverstedConeHeight(coneRatio, 0, H, angle, volume, IteratorTimes);
                }
                else
                {
                    double ratio = (R - r) / RH;
                    height = selfFormular.GetRoundTableHeight(R, volume - coneVolume, ratio) + H;
                }
                return height / totalHeight;
            }
            if (HalfPi == angle)
            {
                double offset = 0;
                double halfVolume = 0.5 * totalVolume;
                double sideVolume = selfFormular.GetRoundTableAndConeVolume(r, RH, R, H, 0, angle);
                if (volume == halfVolume)
                {
                    offset = 0;
                }
                else if (volume < halfVolume)
                {
                    if (volume == sideVolume)
                    {
                        offset = -r;
                    }
                    else if (volume < sideVolume)
                    {
                        // Below sideVolume a table height in [0, RH] gives offset -(R - height ×
                        // ratio), from -R at 0 to -r at RH.
                        double ratio = (R - r) / RH;
                        double height = interationCalculate.GetRoundTableAndConeHeight(ratio, R, H, 0, RH, angle, volume, IteratorTimes);
                        offset = -(R - height * ratio);
                    }
                    else
                    {
                        // Between offset -r and the axis the table-plus-cone sagitta is searched
                        // in [0, r].
                        offset = interationCalculate.GetRoundTableAndConeHeightBySagitta(r, RH, R, H, 0, r, angle, volume, IteratorTimes) - r;
                    }
                }
                else
                {
                    double upperVolume = totalVolume - sideVolume;
                    if (volume == upperVolume)
                    {
                        offset = r;
                    }
                    else if (volume < upperVolume)
                    {
                        offset = interationCalculate.GetRoundTableAndConeHeightBySagitta(r, RH, R, H, r, 2 * r, angle, volume, IteratorTimes) - r;
                    }
                    else
                    {
                        // Above offset +r the empty remainder is solved as a table height and
                        // mirrored to R - height × ratio.
                        double ratio = (R - r) / RH;
                        double height = interationCalculate.GetRoundTableAndConeHeight(ratio, R, H, 0, RH, angle, totalVolume - volume, IteratorTimes);
                        offset = R - height * ratio;
                    }
                }
                return (offset + R) / (2 * R);
            }
            if (Math.PI == angle)
            {
                // Upside down the table is lowest; empty height H means only the cone is empty,
                // and the table's empty height from its R end adds to H.
                double emptyHeight = 0;
                if (volume == roundTableVolume)
                {
                    emptyHeight = H;
                }
                else if (volume < roundTableVolume)
                {
                    double ratio = (R - r) / RH;
                    emptyHeight = selfFormular.GetRoundTableHeight(R, roundTableVolume - volume, ratio) + H;
                }
                else
                {
                    double coneRatio = R / H;
                    emptyHeight = interationCalculate.GetInverstedConeHeight(coneRatio, 0, H, angle, totalVolume - volume, IteratorTimes);
                }
                return (totalHeight - emptyHeight) / totalHeight;
            }
            if (HalfPi > angle)
            {
                double level = 0;
                double tan = Math.Tan(angle);
                // Boundary volumes with the fourth argument r, 0 and 2r, plus the cone's
                // bottomVolume, fix level at known values; volumes between them run one solver
                // each.
                double midVolume = selfFormular.GetRoundTableAndConeVolume(r, RH, R, H, r, angle);
                if (volume == midVolume)
                {
                    level = totalHeight;
                }
                else if (volume < midVolume)
                {
                    double lowVolume = selfFormular.GetRoundTableAndConeVolume(r, RH, R, H, 0, angle);
                    if (volume == lowVolume)
                    {
                        level = totalHeight - r * tan;
                    }
                    else if (volume < lowVolume)
                    {
                        double bottomVolume = selfFormular.GetInvertedConeVolumeWithAngle(R, H, 0, angle);
                        if (volume == bottomVolume)
                        {
                            level = H - R * tan;
                        }
                        else if (volume < bottomVolume)
                        {
                            double coneRatio = R / H;
                            double height = interationCalculate.GetInverstedConeHeight(coneRatio, 0, H, angle, volume, IteratorTimes);
                            // Upper contact height from the apex minus its radius times tan.
                            level = height - height * coneRatio * tan;
                        }
                        else
                        {
                            double ratio = (R - r) / RH;
                            double height = interationCalculate.GetRoundTableAndConeHeight(ratio, R, H, 0, RH, angle, volume, IteratorTimes);
                            double levelRadius = R - height * ratio;
                            level = H + height - levelRadius * tan;
                        }
                    }
                    else
                    {
                        // Sagitta in [0, r]: level from H + RH - r × tan up to H + RH.
                        double sagitta = interationCalculate.GetRoundTableAndConeHeightBySagitta(r, RH, R, H, 0, r, angle, volume, IteratorTimes);
                        level = H + RH + (sagitta - r) * tan;
                    }
                }
                else
                {
                    double topVolume = selfFormular.GetRoundTableAndConeVolume(r, RH, R, H, 2 * r, angle);
                    if (volume == topVolume)
                    {
                        level = totalHeight + r * tan;
                    }
                    else if (volume < topVolume)
                    {
                        double sagitta = interationCalculate.GetRoundTableAndConeHeightBySagitta(r, RH, R, H, r, 2 * r, angle, volume, IteratorTimes);
                        level = H + RH + (sagitta - r) * tan;
                    }
                    else
                    {
                        // Past topVolume the sagitta runs over [2r, r + R] with the whole volume;
                        // r + R gives the full mark totalHeight + R × tan.
                        double sagitta = interationCalculate.GetRoundTableAndConeHeightBySagitta(r, RH, R, H, 2 * r, r + R, angle, volume, IteratorTimes);
                        level = H + RH + (sagitta - r) * tan;
                    }
                }
                // Maps level -R × tan to 0 and totalHeight + R × tan to 1.
                return (level + R * tan) / (totalHeight + 2 * R * tan);
            }
            // Past π/2 the empty remainder is solved at the supplement, passed in this method's
            // angle-before-volume order, and flipped.
            double emptyLevel = GetCylinderAndRoundTableAndConeLevelByRoundTable(r, RH, R, H, Math.PI - angle, totalVolume - volume);
            return 1 - emptyLevel;
        }
    }
}
