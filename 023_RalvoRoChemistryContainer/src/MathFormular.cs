/*
 * Supplies the closed-form geometry, pressure and gas formulas that the bisection searches
 * evaluate, along with the Approximate test that decides when two values count as equal. Static
 * members handle tolerance checks, degree conversion, bounding height and gas and liquid relations
 * built on ChemistryContainerData constants. The instance height, volume and area members return 0
 * rather than throw when a radius, height or angle fails their checks. ArcSin and ArcCos snap
 * inputs near their boundaries so that rounding noise in the frustum-segment formula stays inside
 * the inverse trig domain.
 */
using System;

namespace RalvoRo.ChemistryContainer
{
    internal class MathFormular
    {
        /// <summary>
        /// Sets the rounding precision for the two-argument Approximate, which every bisection
        /// match in InterationCalculate relies on.
        /// </summary>
        private static int Digits = 5;
        /// <summary>
        /// Rounds both values to five decimals and tests whether the difference is zero. For
        /// example, 1.000004 and 1.0000049 both round to 1.00000 and match, while 1.000004 and
        /// 1.000006 round to 1.00000 and 1.00001 and do not.
        /// </summary>
        internal static bool Approximate(double a, double b)
        {
            return Math.Sign(Math.Round(a, Digits) - Math.Round(b, Digits)) == 0;
        }
        /// <summary>
        /// Same test with a caller-chosen precision; the frustum-segment formula uses 8 digits when
        /// comparing angles.
        /// </summary>
        internal static bool Approximate(double a, double b, int digits)
        {
            return Math.Sign(Math.Round(a, digits) - Math.Round(b, digits)) == 0;
        }
        /// <summary>
        /// Converts degrees to radians; for example, 90 becomes π/2.
        /// </summary>
        internal static double GetRadian(double angle)
        {
            return angle * Math.PI / 180;
        }
        /// <summary>
        /// The checks against 0, π and π/2 use exact equality, so only those exact double values
        /// take the shortcuts. For example, width=1, height=3 and angle=π/4 give 3 + 2·1·tan(π/4) =
        /// 5. Above π/2, the angle is mirrored as π − angle so the tangent stays positive.
        /// </summary>
        internal static double GetAABBHeight(double width, double height, double angle)
        {
            if (0.0d == angle || Math.PI == angle)
            {
                return height;
            }
            if (Math.PI * 0.5 == angle)
            {
                return width * 2.0d;
            }
            if (Math.PI * 0.5 > angle)
            {
                double tmpAngle = Math.Tan(angle);
                return (height + 2.0d * width * tmpAngle);
            }
            else
            {
                double tmpAngle = Math.Tan(Math.PI - angle);
                return (height + 2.0d * width * tmpAngle);
            }
        }

        internal static double GetLiquidPressure(double density, double height)
        {
            // Computes density·g·height scaled by 0.01, with g taken from ChemistryContainerData.
            return (density * ChemistryContainerData.g * height * 0.01d);
        }
        internal static double GetWaterPressure(double height)
        {
            // Same as GetLiquidPressure with the density factor left out.
            return (ChemistryContainerData.g * height * 0.01d);
        }
        internal static double GetGasPressure(double mole, double temperature, double volume)
        {
            return (mole * ChemistryContainerData.R * temperature / volume);
        }
        internal static double CalGasPressure(double gasVolume, double temperature, double volume)
        {
            // Converts gasVolume to moles by dividing by GasVolumeMole, then applies nRT/V. A
            // volume of 0 makes the division return infinity or NaN rather than throw.
            return (gasVolume * ChemistryContainerData.R * temperature / (ChemistryContainerData.GasVolumeMole * volume));
        }
        internal static double GetGasMole(double pressure, double temperature, double volume)
        {
            return (pressure * volume / (ChemistryContainerData.R * temperature));
        }
        internal static double GetGasVolume(double pressure, double temperature, double volume)
        {
            // Computes moles as pV/(RT), then scales them by GVM to get a gas volume.
            return (pressure * volume * ChemistryContainerData.GVM / (ChemistryContainerData.R * temperature));
        }
        internal static double GetGasMole(double volume)
        {
            return volume / ChemistryContainerData.GVM;
        }
        /// <summary>
        /// Inverts the cone volume as h = 3V/(πr²). A radius of 0 or less, or a negative volume,
        /// gives 0.
        /// </summary>
        internal double GetConeHeightByVolume(double r, double v)
        {
            if (0.0d >= r || 0.0d > v)
            {
                return 0.0d;
            }
            return 3.0d * v / (Math.PI * r * r);
        }
        internal double GetCylinderHeightByVolume(double r, double v)
        {
            if (0.0d >= r || 0.0d > v)
            {
                return 0.0d;
            }
            return v / (Math.PI * r * r);
        }
        /// <summary>
        /// Returns V/(πr²) + offsetHigh/2, the mean height of a cut cylinder raised by half of
        /// offsetHigh. For example, r=1, V=2π and offsetHigh=2 give 0.5·(4 + 2) = 3.
        /// </summary>
        internal double GetCylinderHeightByVolume(double radius, double volume, double offsetHigh)
        {
            if (0.0d >= radius || 0.0d > volume || 0.0d > offsetHigh)
            {
                return 0.0d;
            }
            return 0.5d * (2.0d * volume / (Math.PI * radius * radius) + offsetHigh);
        }
        internal double GetConeVolumeByArea(double area, double high)
        {
            if (0.0d >= high || 0.0d >= area)
            {
                return 0.0d;
            }
            return area * high / 3.0d;
        }
        internal double GetConeVolume(double radius, double high)
        {
            if (0.0d >= high || 0.0d >= radius)
            {
                return 0.0d;
            }
            return Math.PI * radius * radius * high / 3.0d;
        }
        internal double GetCylinderVolumeByOffsetHigh(double radius, double minHigh, double maxHigh)
        {
            if (0.0d > minHigh || 0.0d >= radius || 0.0d > maxHigh)
            {
                return 0.0d;
            }
            // Multiplies the base area by the mean of the two side heights; for example, r=1 with
            // heights 1 and 3 gives 2π.
            return (Math.PI * 0.5d * Math.Pow(radius, 2) * (minHigh + maxHigh));
        }
        internal double GetSphereVolume(double radius)
        {
            if (0.0d >= radius)
            {
                return 0.0d;
            }
            return (4.0d * Math.PI * Math.Pow(radius, 3) / 3.0d);
        }
        internal double GetSphereSegmentVolume(double radius, double high)
        {
            if (0.0d >= high || 0.0d >= radius)
            {
                return 0.0d;
            }
            // Uses the segment formula πh²(3R − h)/3. For example, R=1 gives 2π/3 at h=1 and 4π/3
            // (the whole sphere) at h=2.
            return Math.PI * (3.0d * radius - high) * Math.Pow(high, 2) / 3.0d;
        }

        internal double GetRoundTableVolume(double minRadius, double maxRadius, double high)
        {
            // minRadius may be 0, which reduces the formula to a cone, but maxRadius and high must
            // be positive.
            if (0.0d >= high || 0.0d > minRadius || 0.0d >= maxRadius)
            {
                return 0.0d;
            }
            return Math.PI * high * (Math.Pow(minRadius, 2) + Math.Pow(maxRadius, 2) + minRadius * maxRadius) / 3.0d;
        }

        internal double GetRoundTableSegmentVolumeWithMaxRadius(double minRadius, double maxRadius, double high, double angle)
        {
            // Requires minRadius < maxRadius, so cotF below is positive and the divisions by
            // 3·cotF are finite. An angle of 0 returns the full frustum volume.
            if (0.0d >= high || 0 > minRadius || 0 >= maxRadius || minRadius >= maxRadius)
            {
                return 0.0d;
            }
            if (0 > angle || Math.PI < angle)
            {
                return 0.0d;
            }
            if (0.0d == angle)
            {
                return GetRoundTableVolume(minRadius, maxRadius, high);
            }

            // This is the slope angle of a line rising by high over a horizontal span of maxRadius
            // + minRadius, the distance between opposite edges of the two rims.
            double eTanAngle = Math.Atan(high / (maxRadius + minRadius));
            double ctan = 1.0d / Math.Tan(angle);
            // Gives the radius change per unit of height; for example, R=3, r=1 and high=4 give
            // 0.5.
            double cotF = (maxRadius - minRadius) / high;
            double tmpd = (ctan - cotF) / (ctan + cotF);
            // Angles at or below eTanAngle, including ones equal to it after rounding to 8
            // decimals, use the shorter closed form. Steeper angles fall through to the arccos and
            // arcsin expression.
            if (Approximate(angle, eTanAngle, 8) || angle <= eTanAngle)
            {
                return Math.PI * (maxRadius * maxRadius * maxRadius * Math.Pow(tmpd, 1.5) - minRadius * minRadius * minRadius) / (3.0d * cotF);
            }
            double number = minRadius * minRadius - (maxRadius - ctan * high) * (maxRadius - ctan * high);
            double number1 = minRadius * minRadius;
            // When the squared term equals minRadius² after five-digit rounding, number is forced
            // to 0 so Math.Sqrt receives 0 instead of a tiny negative difference that would give
            // NaN.
            if (Approximate((maxRadius - ctan * high) * (maxRadius - ctan * high), number1))
            {
                number = 0.0d;
            }
            double number2 = 2.0d * (minRadius * cotF + ctan * (ctan * high - maxRadius));
            double number3 = ctan * ctan - cotF * cotF;
            double sqrt = Math.Sqrt(number);
            // tmpCos and tmpSin go through ArcCos and ArcSin, which snap values near ±1 or 0 to
            // exact angles.
            double tmpCos = (ctan - Math.Sqrt(number2 * number2 + 4.0d * number * number3) / (2 * minRadius)) / cotF;
            double arcCos = ArcCos(tmpCos);
            double tmpSin = (ctan * tmpCos - cotF) / (ctan - cotF * tmpCos);
            double arcSin = ArcSin(tmpSin);
            return -Math.Pow(minRadius, 3) * arcCos / (3 * cotF) + Math.Pow(maxRadius, 3) * Math.Pow(tmpd, 1.5) * (Math.PI * 0.5 - arcSin) / (3 * cotF) + sqrt * (2.0d * maxRadius * minRadius + Math.Pow(high, 2) * Math.Pow(ctan, 2) - maxRadius * high * ctan - minRadius * high * ctan) / (3 * (ctan + cotF));
        }
        /// <summary>
        /// Inputs within five-digit rounding of −1, 1 or 0 return the exact angle. This also maps a
        /// value such as 1.000003, which Math.Asin would turn into NaN, to π/2.
        /// </summary>
        internal double ArcSin(double angle)
        {
            if (Approximate(angle, -1))
            {
                return -Math.PI * 0.5;
            }
            if (Approximate(angle, 1))
            {
                return Math.PI * 0.5;
            }
            if (Approximate(angle, 0))
            {
                return 0;
            }
            return Math.Asin(angle);
        }
        /// <summary>
        /// Works like ArcSin: 1 maps to 0, −1 to π and 0 to π/2, and other values go to Math.Acos.
        /// </summary>
        internal double ArcCos(double angle)
        {
            if (Approximate(angle, -1))
            {
                return Math.PI;
            }
            if (Approximate(angle, 1))
            {
                return 0;
            }
            if (Approximate(angle, 0))
            {
                return Math.PI * 0.5;
            }
            return Math.Acos(angle);
        }
        internal double GetCylinderVolumeByRadius(double radius, double high)
        {
            if (0.0d >= high || 0.0d >= radius)
            {
                return 0.0d;
            }
            return Math.PI * radius * radius * high;
        }


        internal double GetSagitta(double radius, double chordlength)
        {
            if (0.0d >= chordlength || 0.0d >= radius)
            {
                return 0.0d;
            }
            // Computes r − √(r² − (c/2)²); for example, r=5 and chord 8 give 5 − 3 = 2.
            return radius - Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(0.5 * chordlength, 2));
        }
        internal double GetArchArea(double radius, double sagitta)
        {
            if (0.0d >= sagitta || 0.0d >= radius)
            {
                return 0.0d;
            }
            // Here sin holds the distance from the centre to the chord, and sinAngle is half the
            // central angle θ. The area r²θ − r·sinθ·(r − s) equals r²(2θ − sin2θ)/2. For example,
            // r=1 and s=1 give θ=π/2 and area π/2.
            double sin = radius - sagitta;
            double sinAngle = Math.Acos(sin / radius);
            double area = radius * radius * (sinAngle);
            double area2 = radius * Math.Sin(sinAngle) * (sin);
            return (area - area2);
        }
        internal double GetSagittaAreaByAngle(double radius, double angle)
        {
            if (0.0d >= radius || 0.0d > angle || 2.0 * Math.PI < angle)
            {
                return 0.0d;
            }
            // Uses the segment area r²(θ − sinθ)/2 for a full central angle in [0, 2π]; for
            // example, r=1 and θ=π give π/2.
            return 0.5 * radius * radius * (angle - Math.Sin(angle));
        }


        internal double GetArchVolumeBySagitta(double r, double h, double sagitta)
        {
           
            // Multiplies the segment area by length h as a prism. It is 0 whenever GetArchArea
            // rejects the radius or sagitta.
            return GetArchArea(r, sagitta) * h;
        }
        
    }
}
