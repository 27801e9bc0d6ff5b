/*
 * Computes volumes of tilted solids (cylinders, frusta, cones and a sphere, alone or stacked) on
 * one side of a cutting plane given by an angle and an offset measured across a section's
 * diameter. The composite methods split a stack into sections and carry the offset up each section
 * by adding height / tan(angle). For each section they add either a partial volume or the full
 * volume, the full one once the offset reaches that section's diameter. The per-shape methods
 * reduce most cases to a few base formulas: they mirror the angle to π − angle and subtract from
 * the whole, extend a frustum and remove the extra part, or recurse. The frustum case these do not
 * cover is evaluated with closed-form antiderivatives, and every method reads one shared
 * MathFormular instance and keeps no other state.
 */
using System;

namespace RalvoRo.ChemistryContainer {
    public class SelfFormular {
        /**
        *\~chinese
        * @brief 获取圆桌加圆锥体积
        * @param r 小球直径
        * @param rh 小球上表面到小球中心正上方的垂线长度
        * @param R 直桶圆桌底面半径
        * @param H 直桶圆桌小球底面到上表面高度
        * @param s 小球底面到直桶底面的高度
        * @param angle 倾斜圆台轴线与地面的夹角
        * @return 真实体积
        */
        internal double GetRoundTableAndConeVolume(double r, double rh, double R, double H, double s, double angle) {
            // The offset s is carried to the frustum top: over height rh the plane moves rh /
            // tan(angle) across, and R − r shifts it from the small end's edge to the wider top's
            // edge. For r = 1, R = 3, rh = 2, s = 1 and angle = π/4, endDistance = 2 + 1 + 3 − 1 =
            // 5, below 2R = 6, so the cone is cut.
            double cY = 0;
            double cX = 0;
            double tan = Math.Tan(angle);
            double endDistance = s + R - r;
            // The comparison is exact, so only the double value Math.PI / 2 skips the tan
            // division; an angle merely close to it divides by a very large tan and adds almost
            // nothing.
            if (Math.PI / 2 != angle) {
                endDistance = rh / tan + s + R - r;
            }
            // A negative offset at the top returns 0 for the whole stack without evaluating the
            // frustum.
            if (0 > endDistance) {
                return 0;
            }
            // At an offset of 2R or more the plane clears the top, so the else branch adds the
            // full frustum and the full cone.
            if (2 * R > endDistance) {
                // An s below the small-end diameter 2r means the plane crosses the frustum's small
                // end, which GetRoundTableVolumeWithAngle handles directly.
                if (s < 2 * r) {
                    cY = GetRoundTableVolumeWithAngle(r, R, rh, s, angle);
                } else {
                    // Otherwise x = s − r is used as a smaller radius and newRh scales rh by the
                    // remaining radius growth, so r = 1, R = 3, rh = 4, s = 3 give x = 2 and newRh
                    // = 1 * 4 / 2 = 2. The segment cut from that part at the mirrored angle π −
                    // angle is removed from the whole frustum.
                    double x = s - r;
                    double newRh = ((R - x) * rh / (R - r));
                    double splitVolume = GetRoundTableSegmentVolumeWithMinRadius(x, R, newRh, Math.PI - angle);
                    cY = mathFormular.GetRoundTableVolume(r, R, rh) - splitVolume;
                }
                // The cone uses the offset carried to its base, endDistance, as its own l.
                cX = GetInvertedConeVolumeWithAngle(R, H, endDistance, angle);
            } else {
                cY = mathFormular.GetRoundTableVolume(r, R, rh);
                cX = mathFormular.GetConeVolume(R, H);
            }
            return cY + cX;
        }

        /**
         *\~chinese
         * @brief 获取下圆柱，传入小圆桌，内倒圆锥的体积
         * @param r 下圆柱半径
         * @param h 下圆柱高度
         * @param R 圆桌半径
         * @param RH 圆桌高度
         * @param CH 下倒圆锥
         * @param s 小球底面到直桶底面的高度
         * @param angle 倾斜圆台轴线与地面的夹角
         * @return 真实体积
         */
        internal double GetCylinderAndRoundTableAndInverstedConeVolume(double r, double h, double R, double RH, double CH, double s, double angle) {
            // The bottom cylinder takes the raw offset s. The same offset is carried to the
            // frustum's small end (newS) and to its top (endDistance) by adding height /
            // tan(angle), so h and RH together move the top offset.
            double cYCylinder = GetCylinderVolumeWithAngle(r, h, s, angle);

            double cYRoundTable = 0;
            double cX = 0;
            double tan = Math.Tan(angle);
            double endDistance = s + R - r;
            if (Math.PI / 2 != angle) {
                // For h = 2, RH = 2, angle = π/4, s = 0.5, R = 3 and r = 1, endDistance = 4 + 0.5
                // + 2 = 6.5, not below 2R = 6, so the frustum and cone are taken whole.
                endDistance = (h + RH) / tan + s + R - r;
            }
            // A negative top offset keeps only the cylinder part.
            if (0 > endDistance) {
                return cYCylinder;
            }
            if (2 * R > endDistance) {
                double newS = s;
                if (Math.PI / 2 != angle) {
                    // newS is the offset at the frustum's small end and is tested against its
                    // diameter 2r, as s is in GetRoundTableAndConeVolume.
                    newS = h / tan + s;
                }
                // This early exit returns the cylinder volume already worked out, like the exit
                // above.
                if (0 > newS) {
                    return cYCylinder;
                }
                if (newS < 2 * r) {
                    cYRoundTable = GetRoundTableVolumeWithAngle(r, R, RH, newS, angle);
                } else {
                    double x = newS - r;
                    double newRh = ((R - x) * RH / (R - r));
                    double splitVolume = GetRoundTableSegmentVolumeWithMinRadius(x, R, newRh, Math.PI - angle);
                    cYRoundTable = mathFormular.GetRoundTableVolume(r, R, RH) - splitVolume;
                }
                // The inverted cone sits on the frustum's top and so receives endDistance.
                cX = GetInvertedConeVolumeWithAngle(R, CH, endDistance, angle);
            } else {
                cYRoundTable = mathFormular.GetRoundTableVolume(r, R, RH);
                cX = mathFormular.GetConeVolume(R, CH);
            }
            return cYCylinder + cYRoundTable + cX;
        }

        /**
        *\~chinese
        * @brief 获取圆桌加圆柱体积
        * @param r 小球直径
        * @param rh 小球上表面到小球中心正上方的垂线长度
        * @param R 直桶圆桌底面半径
        * @param H 直桶圆桌小球底面到上表面高度
        * @param s 小球底面到直桶底面的高度
        * @param angle 倾斜圆台轴线与地面的夹角
        * @return 真实体积
        */
        internal double GetRoundTableAndCylinderVolume(double r, double rh, double R, double H, double s, double angle) {
            // Has the same structure as GetRoundTableAndConeVolume, but the top is a cylinder of
            // radius R. It is cut by GetCylinderVolumeWithAngle at endDistance and taken whole
            // through GetCylinderVolumeByRadius once the offset reaches 2R.
            double cY = 0;
            double cX = 0;
            double tan = Math.Tan(angle);
            double endDistance = s + R - r;
            if (Math.PI / 2 != angle) {
                endDistance = rh/ tan + s + R - r;
            }
            if (0 > endDistance) {
                return 0;
            }
            if (2 * R > endDistance) {
                if (s < 2 * r) {
                    cY = GetRoundTableVolumeWithAngle(r, R, rh, s, angle);
                } else {
                    double x = s - r;
                    double newRh = ((R - x) * rh / (R - r));
                    double splitVolume = GetRoundTableSegmentVolumeWithMinRadius(x, R, newRh, Math.PI - angle);
                    cY = mathFormular.GetRoundTableVolume(r, R, rh) - splitVolume;
                }
                cX = GetCylinderVolumeWithAngle(R, H, endDistance, angle);
            } else {
                cY = mathFormular.GetRoundTableVolume(r, R, rh);
                cX = mathFormular.GetCylinderVolumeByRadius(R, H);
            }
            return cY + cX;
        }

        /**
         *\~chinese
         * @brief 获取下圆柱，传入小圆桌，直筒的体积
         * @param r 下圆柱半径
         * @param h 下圆柱高度
         * @param R 圆桌半径
         * @param RH 圆桌高度
         * @param H 直桶体积
         * @param s 小球底面到直桶底面的高度
         * @param angle 倾斜圆台轴线与地面的夹角
         * @return 真实体积
         */
        internal double GetCylinderAndRoundTableAndCylinderVolumeBySagitta(double r, double h, double R, double RH, double H, double s, double angle) {
            // Offsets are carried upward exactly as in
            // GetCylinderAndRoundTableAndInverstedConeVolume, with the top cylinder handled as in
            // GetRoundTableAndCylinderVolume.
            double cYCylinder = GetCylinderVolumeWithAngle(r, h, s, angle);

            double cYRoundTable = 0;
            double cX = 0;
            double tan = Math.Tan(angle);
            double endDistance = s + R - r;
            if (Math.PI / 2 != angle) {
                endDistance = (h + RH) / tan + s + R - r;
            }
            if (0 > endDistance) {
                return cYCylinder;
            }
            if (2 * R > endDistance) {
                double newS = s;
                if (Math.PI / 2 != angle) {
                    newS = h / tan + s;
                }
                // As in the cone variant, a negative offset at the frustum returns the cylinder
                // volume alone.
                if (0 > newS) {
                    return cYCylinder;
                }
                if (newS < 2 * r) {
                    cYRoundTable = GetRoundTableVolumeWithAngle(r, R, RH, newS, angle);
                } else {
                    double x = newS - r;
                    double newRh = ((R - x) * RH / (R - r));
                    double splitVolume = GetRoundTableSegmentVolumeWithMinRadius(x, R, newRh, Math.PI - angle);
                    cYRoundTable = mathFormular.GetRoundTableVolume(r, R, RH) - splitVolume;
                }
                cX = GetCylinderVolumeWithAngle(R, H, endDistance, angle);
            } else {
                cYRoundTable = mathFormular.GetRoundTableVolume(r, R, RH);
                cX = mathFormular.GetCylinderVolumeByRadius(R, H);
            }
            return cYCylinder + cYRoundTable + cX;
        }

        /**
         *\~chinese
         * @brief 获取下圆柱，传入小圆桌，直筒的体积
         * @param r 下圆柱半径
         * @param h 下圆柱高度
         * @param R 圆桌半径
         * @param H 圆桌高度
         * @param s 小球底面到直桶底面的高度
         * @param angle 倾斜圆台轴线与地面的夹角
         * @return 真实体积
         */
        internal double GetCylinderAndRoundTableVolumeBySagitta(double r, double h, double R, double H, double s, double angle) {
            // There is no early return here: a negative l2 reaches GetRoundTableVolumeWithAngle,
            // whose guard returns 0 for a negative l, leaving only c1.
            double c1 = GetCylinderVolumeWithAngle(r, h, s, angle);
            double l2 = s;
            if (Math.PI / 2 != angle) {
                l2 = h / Math.Tan(angle) + s;
            }
            double c2 = 0;
            // An l2 below 2r means the plane crosses the frustum; at 2r or more the whole frustum
            // is added.
            if (l2 < 2 * r) {
                c2 = GetRoundTableVolumeWithAngle(r, R, H, l2, angle);
            } else {
                c2 = mathFormular.GetRoundTableVolume(r, R, H);
            }
            return c1 + c2;
        }

        /**
         *\~chinese
         * @brief 获取下圆柱，传入球体和横向圆柱的体积
         * @param r 下圆柱半径
         * @param h 下圆柱高度
         * @param R 球体半径
         * @param l 下圆柱到球体的偏移量
         * @param angle 倾斜球体轴线与地面的夹角
         * @return 真实体积
         */
        internal double GetCylinderAndSphereVolumeByOffset(double r, double h, double R, double l, double angle) {
            // The cylinder is cut at offset l, and the sphere part is a spherical segment of
            // height x + R, capped at the full sphere once x reaches R.
            double cYCylinder = GetCylinderVolumeWithAngle(r, h, l, angle);
            double tanAngle = Math.Tan(angle);
            double cosAngle = Math.Cos(angle);
            double s = mathFormular.GetSagitta(R, 2 * r);
            // s, from GetSagitta with radius R and chord 2r, is subtracted from R + h. The sum is
            // shifted by (l − r)·tan(angle) and scaled by cos(angle), so for l = r the tan term
            // vanishes and x = (R + h − s)·cos(angle).
            double x = ((l - r) * tanAngle + R + h - s) * cosAngle;
            double newHolderCY = 0;
            // Below R, the segment height x + R stays under 2R.
            if (x >= R) {
                newHolderCY = mathFormular.GetSphereVolume(R);
            } else {
                newHolderCY = mathFormular.GetSphereSegmentVolume(R, x + R);
            }
            return cYCylinder + newHolderCY;
        }

        /**
         *\~chinese
         * @brief 获取下圆柱，传入横向圆柱的体积
         * @param r 下圆柱半径
         * @param h 下圆柱高度
         * @param R 球体半径
         * @param s 球体的拱高
         * @return 真实体积
         */
        internal double GetCylinderAndSphereVolumeBySagitta(double r, double h, double R, double s) {
            // The segment height for the sphere is R − r + s. The cylinder part is taken by
            // sagitta s instead of by angle, so this variant needs no angle.
            double x = R - r + s;
            double cYCylinder = mathFormular.GetArchVolumeBySagitta(r, h, s);
            double newHolderCY = mathFormular.GetSphereSegmentVolume(R, x);
            return cYCylinder + newHolderCY;
        }

        /**
         *\~chinese
         * @brief 求拱形的高度差
         * @return 高度差
         */
        internal double GetRoundTableHeight(double R, double v, double k) {
            // Returns the h for which v = π·((k·h − R)³ + R³) / (3k): x is (k·h − R)³, y is its
            // real cube root, and (y + R) / k recovers h. With k = 1, R = 1 and v = 3π, x = 8, y =
            // 2 and the result is 3.
            double n = 1.0 / 3.0;
            double x = (3 * k * v / Math.PI) - R * R * R;
            double y = 0;
            // Math.Pow returns NaN for a negative base with a fractional exponent, so a negative x
            // takes its cube root as −(−x)^(1/3).
            if (0 <= x) {
                y = Math.Pow(x, n);
            } else {
                y = -Math.Pow((-x), n);
            }
            return (y + R) / k;
        }

        //@beginGetCylinderSplitVolumeWithAngle
        /**
         *\~chinese
         * @brief 获取圆柱被平面截掉部分的体积
         * @param r 圆柱底面直径
         * @param H 圆柱高度
         * @param angle 平面与圆柱底面夹角
         * @return 圆柱被平面截掉部分的体积
         * @endGetCylinderSplitVolumeWithAngle
         */
        internal double GetCylinderSplitVolumeWithAngle(double r, double H, double angle) {
            // A result comes only for non-negative r and H with atan(H / 2r) < angle ≤ π/2;
            // anything outside that range returns 0 rather than throwing.
            if (0 > r || 0 > H) {
                return 0;
            }
            //强制检验指定的角度前提，需要无限接近最小值:Math.Atan(H / (2 * r))无法去掉
            if (Math.Atan(H / (2 * r)) >= angle || Math.PI / 2 < angle) {
                return 0;
            }

            // At angle atan(H / r) the plane rises H over the distance r, and the piece has the
            // wedge volume 2r²H/3; Approximate lets angles close to it take that closed form.
            double jsxgRadian = Math.Atan(H / r);//计算交界线轴线与底面夹角
            double tanRadian = Math.Tan(angle);
            if (MathFormular.Approximate(angle, jsxgRadian)) {
                return (2 * r * r * H / 3);
            }
            // A steeper plane meets the base along a chord at distance x = r − H / tan(angle) from
            // the centre. Along that chord each cross-section is a right triangle of area
            // ½·tan(angle)·(√(r² − t²) − x)², and GetCylinderSplitVolume is the antiderivative of
            // (√(R² − t²) − a)². Evaluating it from 0 to the half-chord √(r² − x²) and multiplying
            // by tan(angle) covers both symmetric halves.
            if (angle > jsxgRadian) {
                double x = r - H / tanRadian;
                double lastValue = GetCylinderSplitVolume(x, r, Math.Sqrt(r * r - x * x));
                double firstValue = GetCylinderSplitVolume(x, r, 0);
                return (lastValue - firstValue) * Math.Tan(angle);
            } else {
                // A shallower plane would leave the cylinder through its top. beCutHeight is how
                // far the plane rises above the top across the full diameter. The result is the
                // cylinder minus the part above the plane: half of a cylinder of height H +
                // beCutHeight, less the recursive piece for that extra height.
                double beCutHeight = 2 * r * tanRadian - H;//被截高度
                double backHeight2TailCylinderVolume = GetCylinderSplitVolumeWithAngle(r, beCutHeight, angle);
                double beCutCylinderVolume = 0.5 * mathFormular.GetCylinderVolumeByRadius(r, H + beCutHeight);
                return mathFormular.GetCylinderVolumeByRadius(r, H) - (beCutCylinderVolume - backHeight2TailCylinderVolume);
            }
        }

        //@beginGetRoundTableSegmentVolumeWithMinRadius
        /**
         *\~chinese
         * @brief 获取倾斜圆台被平面截掉部分的体积，截掉部分贴着圆台最小截面的一侧
         * @param r 倾斜圆台小端直径
         * @param R 倾斜圆台大端直径
         * @param H 倾斜圆台高度
         * @param angle 平面与倾斜圆台轴线的夹角，弧度
         * @return 圆台被平面截掉部分的体积
         * @endGetRoundTableSegmentVolumeWithMinRadius
         */
        internal double GetRoundTableSegmentVolumeWithMinRadius(double r, double R, double H, double angle) {
            // R must exceed r and the angle must lie in [0, π]. g = H / (R − r) is the height
            // gained per unit of radius, and jsxgRadian = atan(g), the slant side's angle, splits
            // the cases.
            if (0 > r || 0 > H || 0 > R || R <= r) {
                return 0;
            }
            if (0 > angle || Math.PI < angle) {
                return 0;
            }
            double w = R - r;
            double g = H / w;
            double jsxgRadian = Math.Atan(g);//计算交界线轴线与底面夹角
            double totalVolume = mathFormular.GetRoundTableVolume(r, R, H);
            if (0 == angle) {
                return totalVolume;
            }
            // Below the slant angle the frustum is extended to height newCutHeight, which solves
            // 2r = newCutHeight·(cot(angle) − 1/g). The segment from
            // GetRoundTableSegmentVolumeWithMaxRadius is subtracted from the total, after removing
            // any part of it beyond H.
            if (angle < jsxgRadian) {
                double tanRadian = Math.Tan(angle);
                double newCutHeight = 2 * r / (1 / tanRadian - 1 / g);//计算新的倾斜圆台高度
                double newR = r + newCutHeight / g;
                double backVolume = mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(r, newR, newCutHeight, angle);
                if (newCutHeight > H) {
                    double cutVolume = mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(R, newR, newCutHeight - H, angle);
                    backVolume -= cutVolume;
                }
                return totalVolume - backVolume;
            }
            // Angles from the slant angle up to π minus it use the closed-form integral; larger
            // angles return 0.
            if (Math.PI > angle + jsxgRadian) {
                return GetRoundTableSegmentVolumeByIntgeral(r, R, H, angle);
            }
            return 0;
        }

        //@beginGetInvertedConeVolumeWithAngle
        /**
         *\~chinese
         * @brief 获取倒圆锥被平面截掉部分的体积
         * @param r 倒圆锥底面半径
         * @param H 倒圆锥高度
         * @param angle 平面与倒圆锥底面的夹角
         * @return 倒圆锥被平面截掉部分的体积
         * @note 非精确计算，计算点与计算值的差值小于百万分之一
         * @endGetInvertedConeVolumeWithAngle
         */
        public double GetInvertedConeVolumeWithAngle(double r, double H, double l, double angle) {
            // An l above 2r returns the whole cone, and l equal to 2r or to 0 is handled
            // separately. The range 0 < l < 2r splits by angle below, at and above π/2.
            if (0 > r || 0 > H || 0 > l) {
                return 0;
            }
            if (0 > angle || Math.PI < angle) {
                return 0;
            }
            // g = H / r is the height per unit of radius, and a = r / H is its inverse.
            double g = H / r;
            double a = r / H;
            double jsxgRadian = Math.Atan(g);//计算交界线轴线与底面夹角
            double totalVolume = mathFormular.GetConeVolume(r, H);
            if ((2 * r) < l) {
                return totalVolume;
            }
            if ((2 * r) == l) {
                // At l = 2r the angle is mirrored. A newAngle of 0 (angle exactly π) returns 0,
                // and a mirrored angle at or above the slant angle returns the whole cone.
                // Otherwise an inverted frustum of height newCutHeight, solving 2r =
                // newCutHeight·(a + cot(newAngle)), is formed and its cut segment removed.
                double newAngle = Math.PI - angle;
                if(angle == Math.PI) {
                    return 0;
                }
                if (newAngle >= jsxgRadian) {
                    return totalVolume;
                }
                double newTanRadian = 1 / Math.Tan(newAngle);
                double newCutHeight = 2 * r / (a + newTanRadian);//计算新的倒置圆台高度
                double newR = r - newCutHeight * a;
                double backVolume = mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(newR, r, newCutHeight, newAngle);
                return mathFormular.GetRoundTableVolume(newR, r, newCutHeight) - backVolume;
            }
            if (l > 0) {
                // A zero angle keeps the whole cone.
                if (0 >= angle) {
                    return totalVolume;
                }
                // For a vertical plane, l = r halves the cone. Other offsets use the frustum
                // segment between radius |l − r| and r, subtracted from the whole when l > r. For
                // r = 2, H = 4 and l = 1: g = 2, x = 2 and y = 1, a frustum with radii 1 and 2 and
                // height 2.
                if (Math.PI / 2 == angle) {
                    if (l == r) {
                        return 0.5 * totalVolume;
                    }
                    if (l < r) {
                        double x = l * g;
                        double y = r - l;
                        return GetRoundTableSegmentVolumeWithMinRadius(y, r, x, angle);
                    } else {
                        double x = (2 * r - l) * g;
                        double y = l - r;
                        return totalVolume - GetRoundTableSegmentVolumeWithMinRadius(y, r, x, angle);
                    }
                }
                if (Math.PI / 2 > angle) {
                    double tanRadian = Math.Tan(angle);
                    // hLen solves 2r − l = hLen·(1/g + 1/tan(angle)). Exactly H gives a cone over
                    // GetArchArea(r, l) with height H, and a smaller value subtracts a frustum
                    // segment from the whole. A larger value recomputes hLen from l with 1/g −
                    // 1/tan(angle) and uses the mirrored angle.
                    double hLen = ((2 * r - l) / (1 / g + 1 / tanRadian));
                    if (hLen == H) {
                        return mathFormular.GetArchArea(r, l) * H / 3;
                    }
                    if(hLen < H) {
                        double x = r - hLen / g;
                        return totalVolume - GetRoundTableSegmentVolumeWithMinRadius(x, r, hLen, angle);
                    } else {
                        hLen = l / (1 / g - 1 / tanRadian);
                        double x = r - hLen / g;
                        return GetRoundTableSegmentVolumeWithMinRadius(x, r, hLen, Math.PI - angle);
                    }
                }
                // Angles above π/2 are mirrored: the offset becomes 2r − l, and the result is the
                // whole cone less the recursive result, which lands in the acute branches above.
                double newAngle = Math.PI - angle;
                double newL = 2 * r - l;
                return totalVolume - GetInvertedConeVolumeWithAngle(r, H, newL, newAngle);
            }
            // From here l is 0. Angles at or beyond the slant angle return 0 and a zero angle
            // returns the whole cone. Angles in between add a smaller cone of radius newR to the
            // segment cut from an inverted frustum of height newCutHeight.
            if (angle >= jsxgRadian) {
                return 0;
            }
            if (0 < angle) {
                double newTanRadian = 1 / Math.Tan(angle);
                double newCutHeight = 2 * r / (a + newTanRadian);//计算新的倒置圆台高度
                double newR = r - newCutHeight * a;
                double backVolume = mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(newR, r, newCutHeight, angle);
                return mathFormular.GetConeVolume(newR, H - newCutHeight) + backVolume;
            }
            return totalVolume;
        }

        //@beginGetConeVolumeWithAngle
        /**
         *\~chinese
         * @brief 获取圆锥被平面截掉部分的体积
         * @param r 圆锥底面半径
         * @param H 圆锥高度
         * @param angle 平面与圆锥底面的夹角
         * @return 圆锥被平面截掉部分的体积
         * @endGetConeVolumeWithAngle
         */
        internal double GetConeVolumeWithAngle(double r, double H, double angle) {
            // Angles up to atan(H / r) return 0, and angle + atan(H / r) ≥ π returns the whole
            // cone. Exactly π/2 gives half; any other angle uses a cone of height H over
            // GetArchArea(r, newX), with newX = r − H / tan(angle). For r = 2, H = 2 and angle =
            // π/3, newX = 2 − 2/√3 ≈ 0.845.
            if (0 > r || 0 > H) {
                return 0;
            }
            if (0 > angle || Math.PI < angle) {
                return 0;
            }
            double jsxgRadian = Math.Atan(H / r);//计算交界线轴线与底面夹角
            if (jsxgRadian >= angle) {
                return 0;
            }
            if (Math.PI <= angle + jsxgRadian) {
                return mathFormular.GetConeVolume(r, H);
            }
            if(Math.PI / 2 == angle) {
                return 0.5 * mathFormular.GetConeVolume(r, H);
            }
            double newX = r - H / Math.Tan(angle);
            return mathFormular.GetArchArea(r, newX) * H / 3;
        }

        //@beginGetCylinderVolumeWithAngle
        /**
         *\~chinese
         * @brief 获取圆柱被平面截掉部分的体积
         * @param r 圆柱底面半径
         * @param H 圆柱高度
         * @param angle 平面与圆柱底面的夹角
         * @return 圆柱被平面截掉部分的体积
         * @endGetCylinderVolumeWithAngle
         */
        internal double GetCylinderVolumeWithAngle(double r, double H, double l, double angle) {
            // An l above 2r returns the full volume v. At l = 2r, angles up to π/2 keep v and
            // larger angles remove the mirrored cut. For 0 < l < 2r the result branches on the
            // angle against π/2, and l = 0 falls through to the last lines.
            if (0 > r || 0 > H || 0 > l) {
                return 0;
            }
            if (0 > angle || Math.PI < angle) {
                return 0;
            }
            double v = mathFormular.GetCylinderVolumeByRadius(r, H);
            if (2 * r < l) {
                return v;
            }
            if (2 * r == l) {
                if (Math.PI / 2 >= angle) {
                    return v;
                } else {
                    double newAngle = Math.PI - angle;
                    double cutV = GetCylinderVolume(r, H, newAngle);
                    return v - cutV;
                }
            }
            if (l > 0) {
                if (Math.PI / 2 > angle) {
                    double tanRadian = Math.Tan(angle);
                    double cotangentRadian = 1 / tanRadian;
                    // hgihtLen = (2r − l)·tan(angle) is how far the plane rises across the
                    // remaining width. If H reaches it the cut lies inside and is subtracted;
                    // otherwise the part above H, computed for hgihtLen − H, is added back. For r
                    // = 1, l = 1 and angle = π/4, hgihtLen = 1, so H = 2 gives v −
                    // GetCylinderVolume(1, 1, π/4).
                    double hgihtLen = ((2 * r - l) * tanRadian);
                    if (0 >= hgihtLen) {
                        return v;
                    }
                    if (H >= hgihtLen) {
                        double gl = GetCylinderVolume(r, hgihtLen, angle);
                        return v - gl;
                    } else {
                        double cutV2 = GetCylinderVolume(r, hgihtLen - H, angle);
                        double cutV = GetCylinderVolume(r, hgihtLen, angle);
                        return v - cutV + cutV2;
                    }
                }
                // A vertical plane leaves a cylindrical segment, taken from sagitta l through
                // GetArchVolumeBySagitta.
                if(Math.PI / 2 == angle) {
                    return mathFormular.GetArchVolumeBySagitta(r, H, l);
                }
                // Obtuse angles are mirrored, and the rise over the offset itself,
                // l·tan(newAngle), picks the same two cases without subtracting from v.
                double newAngle = Math.PI - angle;
                double newTanRadian = Math.Tan(newAngle);
                double newCotangentRadian = 1 / newTanRadian;
                double newHgihtLen = (l * newTanRadian);
                if (0 >= newHgihtLen) {
                    return 0;
                }
                if (H >= newHgihtLen) {
                    return GetCylinderVolume(r, newHgihtLen, newAngle);
                } else {
                    double cutV2 = GetCylinderVolume(r, newHgihtLen - H, newAngle);
                    double cutV = GetCylinderVolume(r, newHgihtLen, newAngle);
                    return cutV - cutV2;
                }
            }
            // With l = 0, only angles below π/2 keep a piece, taken over the full height.
            if (Math.PI / 2 > angle) {
                return GetCylinderVolume(r, H, angle);
            }
            return 0;
        }

        /// <summary>
        /// Non-positive sizes and angles outside [0, π/2) return 0; backMax = 2·radius·tan(angle)
        /// is the plane's rise across the full diameter.
        /// </summary>
        internal double GetCylinderVolume(double radius, double high, double angle) {
            if (0 >= high || 0 >= radius) {
                return 0;
            }
            if (0 > angle || Math.PI < angle) {
                return 0;
            }
            if(Math.PI / 2 > angle){
                double backMax = 2 * radius * Math.Tan(angle);
                // When that rise stays below high, the piece is the base area times the mean of
                // its end heights, high and high − backMax. Radius 1, tan 0.5 and high 3 give
                // backMax = 1 and 2.5π.
                if (backMax < high) {
                    return (Math.PI / 2) * Math.Pow(radius, 2) * (high - backMax + high);
                }
                // Any exception from GetCylinderSplitVolumeWithAngle is logged with its message
                // and stack trace, and 0 is returned.
                try {
                    return GetCylinderSplitVolumeWithAngle(radius, high, angle);
                } catch (Exception e) {
                    Logger.ErrorLog("GetCylinderSplitVolumeWithAngle Message:{0},StackTrace:{1}", new string[] { e.Message, e.StackTrace });
                }
            }
            return 0;
        }

        //@beginGetRoundTableVolumeWithAngle
        /**
         *\~chinese
         * @brief 获取圆台被平面截掉部分的体积
         * @param r 圆台小端直径
         * @param R 圆台大端直径
         * @param H 圆台高度
         * @param l 平面到小端的垂直距离
         * @param angle 平面与圆台轴线的夹角，弧度
         * @return 圆台被平面截掉部分的体积
         * @endGetRoundTableVolumeWithAngle
         */
        internal double GetRoundTableVolumeWithAngle(double r, double R, double H, double l, double angle) {
            // Negative sizes, r above R and angles outside [0, π] return 0, and angle 0 returns
            // the whole frustum. g, a = 1/g and jsxgRadian play the same roles as in
            // GetRoundTableSegmentVolumeWithMinRadius.
            if (0 > r || 0 > R || 0 > H || 0 > l || r > R) {
                return 0;
            }
            if (0 > angle || Math.PI < angle) {
                return 0;
            }
            double w = R - r;
            double g = H / w;
            double a = w / H;
            double jsxgRadian = Math.Atan(g);//计算交界线轴线与底面夹角
            double totalVolume = mathFormular.GetRoundTableVolume(r, R, H);
            if (0 == angle) {
                return totalVolume;
            }
            if (angle < jsxgRadian) {
                double tanRadian = Math.Tan(angle);
                double cotangentRadian = 1 / tanRadian;
                // newWidthLen solves 2r − l = newWidthLen·(cot(angle) − a). A non-positive value
                // removes nothing, and a value above H drops the extension beyond R from the
                // removed part.
                double newWidthLen = (2 * r - l) / (cotangentRadian - a);//计算小端为l的新的倾斜圆台高度
                double newRlen = newWidthLen * a + r;
                double backVolume = 0;
                if (0 < newWidthLen) {
                    backVolume = mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(r, newRlen, newWidthLen, angle);
                    if (H < newWidthLen) {
                        backVolume -= mathFormular.GetRoundTableSegmentVolumeWithMaxRadius(R, newRlen, newWidthLen - H, angle);
                    }
                }
                return totalVolume - backVolume;
            }
            if (Math.PI > angle + jsxgRadian) {
                // A vertical plane splits on l against r and 2r: l = 0 and l = 2r use the
                // min-radius segment directly, and l = r halves the frustum. Other offsets extend
                // the frustum past its small end to radius y over height x and subtract the added
                // segment.
                if(Math.PI / 2 == angle) {
                    if(0 == l) {
                        return GetRoundTableSegmentVolumeWithMinRadius(r, R, H, angle);
                    }
                    if (l < r) {
                        double x = l * g;
                        double y = r - l;
                        double oldVolume = GetRoundTableSegmentVolumeWithMinRadius(y, R, x + H, angle);
                        double cutVolume = GetRoundTableSegmentVolumeWithMinRadius(y, r, x, angle);
                        return (oldVolume - cutVolume);
                    }else if (l == r) {
                        return totalVolume * 0.5;
                    } else if (l < 2 * r) {
                        double x = (2 * r - l) * g;
                        double y = l - r;
                        double cutVolume = GetRoundTableSegmentVolumeWithMinRadius(y, R, x + H, angle);
                        double cutVolume2 = GetRoundTableSegmentVolumeWithMinRadius(y, r, x, angle);
                        return totalVolume - (cutVolume - cutVolume2);
                    } else if (l == 2 * r) {
                        double cutVolume2 = GetRoundTableSegmentVolumeWithMinRadius(r, R, H, angle);
                        return totalVolume - cutVolume2;
                    }
                    return 0;
                } else if (Math.PI / 2 > angle) {
                    double tanRadian = Math.Tan(angle);
                    double cotangentRadian = 1 / tanRadian;
                    // cXMinValue = l/(cot(angle) + a) is compared with r·g, the height over which
                    // the radius would shrink from r to 0. Below it the frustum is extended to
                    // radius realR1 and the added segment removed, and equality takes the
                    // difference of two cones over circular segments. Above it the offset and
                    // angle are mirrored.
                    double newCKMaxValue = r * g;
                    double cXMinValue = l / (cotangentRadian + a);
                    if (cXMinValue < newCKMaxValue) {
                        if (0 == cXMinValue) {
                            return GetRoundTableSegmentVolumeWithMinRadius(r, R, H, angle);
                        }
                        double realR1 = r - cXMinValue * a;
                        double oldVolume1 = GetRoundTableSegmentVolumeWithMinRadius(realR1, R, cXMinValue + H, angle);
                        double cutVolume1 = GetRoundTableSegmentVolumeWithMinRadius(realR1, r, cXMinValue, angle);
                        return (oldVolume1 - cutVolume1);
                    } else if (cXMinValue == newCKMaxValue) {
                        double newValue = mathFormular.GetArchArea(r, l);
                        double cVolume = mathFormular.GetConeVolumeByArea(newValue, newCKMaxValue);
                        double newCVDown = (newCKMaxValue + H) * (cotangentRadian + a);
                        double newValue2 = mathFormular.GetArchArea(R, newCVDown);
                        return mathFormular.GetConeVolumeByArea(newValue2, newCKMaxValue + H) - cVolume;
                    }
                    double newAngle = Math.PI - angle;
                    if (2 * r == l) {
                        double cutVolume2 = GetRoundTableSegmentVolumeWithMinRadius(r, R, H, newAngle);
                        return totalVolume - cutVolume2;
                    }
                    cXMinValue = (2 * r - l) / (a - cotangentRadian);
                    double realR = r - cXMinValue * a;
                    double oldVolume = GetRoundTableSegmentVolumeWithMinRadius(realR, R, cXMinValue + H, newAngle);
                    double cutVolume = GetRoundTableSegmentVolumeWithMinRadius(realR, r, cXMinValue, newAngle);
                    return totalVolume - (oldVolume - cutVolume);
                } else {
                    // Obtuse angles in range repeat the acute scheme with newAngle = π − angle,
                    // using a − cot(newAngle) in place of cot(angle) + a.
                    double newAngle = Math.PI - angle;
                    double newTanRadian = 1 / Math.Tan(newAngle);
                    double aNewMaxValue = l / (a - newTanRadian);
                    double cNewMaxValue = r * g;
                    if (aNewMaxValue < cNewMaxValue) {
                        if(0 == aNewMaxValue) {
                            return GetRoundTableSegmentVolumeWithMinRadius(r, R, H, angle);
                        }
                        double oldR1 = r - aNewMaxValue * a;
                        double oldVolume1 = GetRoundTableSegmentVolumeWithMinRadius(oldR1, R, aNewMaxValue + H, angle);
                        double cutVolume1 = GetRoundTableSegmentVolumeWithMinRadius(oldR1, r, aNewMaxValue, angle);
                        return oldVolume1 - cutVolume1;
                    } else if (aNewMaxValue == cNewMaxValue) {
                        double newValue = mathFormular.GetArchArea(r, l);
                        double cVolume = mathFormular.GetConeVolumeByArea(newValue, cNewMaxValue);
                        double newCVDown = (cNewMaxValue + H) * (a - newTanRadian);
                        double newValue2 = mathFormular.GetArchArea(R, newCVDown);
                        return mathFormular.GetConeVolumeByArea(newValue2, cNewMaxValue + H) - cVolume;
                    }
                    aNewMaxValue = (2 * r - l) / (a + newTanRadian);
                    double oldR = r - aNewMaxValue * a;
                    double oldVolume = GetRoundTableSegmentVolumeWithMinRadius(oldR, R, aNewMaxValue + H, newAngle);
                    double cutVolume = GetRoundTableSegmentVolumeWithMinRadius(oldR, r, aNewMaxValue, newAngle);
                    return totalVolume - (oldVolume - cutVolume);
                }
            } else {
                // When angle plus the slant angle reaches π, the complement of the mirrored
                // problem, offset 2r − l at π − angle, is returned.
                double oldVolume = GetRoundTableVolumeWithAngle(r, R, H, 2 * r - l, Math.PI - angle);
                return totalVolume - oldVolume;
            }
        }

        //@beginGetRoundTableSegmentVolumeByIntgeral
        /**
         *\~chinese
         * @brief 获取倾斜圆台被平面截掉部分的体积
         * @param r 倾斜圆台小端直径
         * @param R 倾斜圆台大端直径
         * @param H 倾斜圆台高度
         * @param angle 平面与倾斜圆台轴线的夹角，弧度
         * @return 圆台被平面截掉部分的体积
         * @note 非精确计算，计算点与计算值的差值小于百万分之一
         * @endGetRoundTableSegmentVolumeByIntgeral
         */
        internal double GetRoundTableSegmentVolumeByIntgeral(double r, double R, double H, double angle) {
            // Angles outside the slant angle to π minus it return 0;
            // GetRoundTableSegmentVolumeWithMinRadius calls this only inside that range.
            if (0 > angle || Math.PI < angle) {
                return 0;
            }
            double w = R - r;
            double g = H / w;
            double a = w / H;
            double jsxgRadian = Math.Atan(g);//计算交界线轴线与底面夹角
            if (angle >= jsxgRadian && Math.PI > angle + jsxgRadian) {
                double cotangentRadian = 0;
                // At exactly π/2, cot is taken as 0 rather than 1 / Math.Tan, which is huge but
                // finite there.
                if(Math.PI / 2 != angle) {
                    cotangentRadian = 1 / Math.Tan(angle);
                }
                // Each antiderivative is evaluated at h = H and h = 0, and the volume is the first
                // definite integral minus the second.
                double backValue11 = GetIntegral1(r, R, H, cotangentRadian, H);
                double backValue12 = GetIntegral1(r, R, H, cotangentRadian, 0);
                double value1 = backValue11 - backValue12;
                double backValue21 = GetIntegral2(r, R, H, cotangentRadian, H);
                double backValue22 = GetIntegral2(r, R, H, cotangentRadian, 0);
                double value2 = backValue21 - backValue22;
                return value1 - value2;
            }
            return 0;
        }

        /// <summary>
        /// Antiderivative in h with a = (R − r)/H and k = cot(angle). The general form divides by
        /// (a − k)² and √(a² − k²), so when Approximate finds a and k close, a separate form
        /// without those divisors is used.
        /// </summary>
        private double GetIntegral1(double r, double R, double H, double k, double h) {
            double a = (R - r) / H;
            if (MathFormular.Approximate(a, k)) {
                double innerValue = (h - H) * a * (H * a - R) / ((-(h * a) + R) * (-(h * a) + R));
                double value1 = -2 * (h * a - R) * Math.Sqrt(innerValue) * (3 * h * h * a * a + 8 * H * H * a * a + 2 * h * a * (2 * H * a - 5 * R) - 20 * H * a * R + 15 * R * R) / 15;
                double value2 = (h * a - R) * (h * a - R) * (h * a - R) * Math.Acos((h * a - 2 * H * a + R) / (-(h * a) + R));
                return (value1 + value2) / (3 * a);
            }
            double b = (h - H) * (a + k) * (h * (a - k) + H * (a + k) - 2 * R) / ((-(h * a) + R) * (-(h * a) + R));
            double value11 = -((h * a - R) * (H * a - R) * Math.Sqrt(b) * (h * a * (a - k) - 3 * H * a * k - a * R + 4 * k * R) / ((a - k) * (a - k)));

            double c = -((h * k - H * (a + k) + R) / (h * a - R));
            // ArcCos and ArcSin here come from the shared MathFormular instance, while the
            // near-equal branch uses Math.Acos.
            double value12 = 2 * h * (h * h * a * a - 3 * h * a * R + 3 * R * R) * mathFormular.ArcCos(c);
            double value13 = -(2 * R * R * R * mathFormular.ArcSin(-c)) / a;

            double bb = (h - H) * (a + k) * (h * (a - k) + H * (a + k) - 2 * R) / ((-(h * a) + R) * (-(h * a) + R));
            double aSquare_kSquare = a * a - k * k;
            double d = Math.Abs(H * k * (a + k) - R * (a + k + Math.Sqrt(aSquare_kSquare) * Math.Sqrt(bb)) + h * (aSquare_kSquare + a * Math.Sqrt(aSquare_kSquare) * Math.Sqrt(bb)));
            double value14 = -((a * a * a + a * a * k + 2 * a * k * k + 2 * k * k * k) * (H * a - R) * (H * a - R) * (H * a - R) * Math.Log(d)) / (a * (a - k) * (a - k) * Math.Sqrt(aSquare_kSquare));
            return (value11 + value12 + value13 + value14) / 6;
        }

        /// <summary>
        /// The second antiderivative, with the same a, k and near-equal branch as GetIntegral1; its
        /// general form also divides by (a − k)² and √(a² − k²).
        /// </summary>
        private double GetIntegral2(double r, double R, double H, double k, double h) {
            double a = (R - r) / H;
            if (MathFormular.Approximate(a, k)) {
                double innerValue = (h - H) * a * (H * a - R) / ((-(h * a) + R) * (-(h * a) + R));
                return -4 * (h - H) * (h * a - R) * Math.Sqrt(innerValue) * (3 * h * a - 8 * H * a + 5 * R) / 15;
            }
            double b = (h - H) * (a + k) * (h * (a - k) + H * (a + k) - 2 * R) / ((-(h * a) + R) * (-(h * a) + R));
            double value1 = (h * a - R) * Math.Sqrt(b) * (2 * h * h * (a - k) * (a - k) * k + H * H * (-5 * a * a * k + 2 * k * k * k) + H * (3 * a * a + 7 * a * k - 4 * k * k) * R - 3 * a * R * R - h * (a - k) * (3 * H * a * a - 4 * H * k * k - 3 * a * R + 4 * k * R));

            double aSquare_kSquare = a * a - k * k;
            double root = Math.Sqrt(aSquare_kSquare);
            double bb = Math.Sqrt(b);
            double d = Math.Abs(H * k * (a + k) - R * (a + k + root * bb) + h * (aSquare_kSquare + a * root * bb));
            double value2 = 3 * a * (a + k) * (H * a - R) * (H * a - R) * (H * a - R) * Math.Log(d) / root;
            return -(value1 + value2) / (6 * (a - k) * (a - k));
        }

        /// <summary>
        /// Antiderivative of (√(R² − x²) − a)²; differentiating gives a² + R² − x² − 2a√(R² − x²).
        /// At x = R, x / 0 is +∞ and Math.Atan returns π/2, so the upper limit stays finite.
        /// </summary>
        private double GetCylinderSplitVolume(double a, double R, double x) {
            return (a * a + R * R) * x - x * x * x / 3 - a * x * Math.Sqrt(R * R - x * x) - a * R * R * Math.Atan(x / Math.Sqrt(R * R - x * x));
        }

        /// <summary>
        /// Primitive volume and area formulas used throughout are delegated to this single
        /// instance, created with the object.
        /// </summary>
        private MathFormular mathFormular = new MathFormular();
    }
}
