/*
 * Converts between Gregorian dates and Chinese lunar dates using two per-year tables. Gregorian
 * dates become a day count and back through closed-form arithmetic. Lunar conversion starts from
 * the Gregorian date of the lunar new year, bit-packed in Solar11, and walks month lengths read
 * bit by bit from LunarMonthDays, whose bits 13 to 16 give the leap month (0 for none). The first
 * entry of each table is the base year subtracted from a year to get its index.
 */
namespace MeldeLor.UI.Calendar.LunarCalendar
{
    public class LunarSolarConverter
    {
        /// <summary>
        /// 从int的data中，从指定的shift位开始，取低length位的数据
        /// </summary>
        /// <param name="data">整数int，实际上，把这个整数看出32个0或1即可</param>
        /// <param name="length">截取数据位长度</param>
        /// <param name="shift">从此开始截取数据，长度length</param>
        public static int GetBitInt(int data, int length, int shift)
        {
            // Builds a mask of length ones, moves it up by shift, keeps those bits and shifts them
            // back down; for example data 0xB0, length 4, shift 4 uses mask 0xF0 and returns 11.
            return (data & (((1 << length) - 1) << shift)) >> shift;
        }

        /// <summary>
        /// 公历年月日换算为天数
        /// </summary>
        public static long SolarToInt(int y, int m, int d)
        {
            // Counts months from March, so March is 0, and January and February become 10 and 11
            // and belong to the year before; that puts the leap day at the end of the counted
            // year.
            m = (m + 9) % 12;
            y = y - m / 10;
            // Adds 365 days a year plus the Gregorian leap days, then (m*306+5)/10 days for the
            // months since March 1. For example 1 March 2000 gives 730000+500-20+5 = 730485, and 1
            // January 2000 gives 730425, 60 days earlier.
            return 365 * y + y / 4 - y / 100 + y / 400 + (m * 306 + 5) / 10 + (d - 1);
        }

        /// <summary>
        /// 天数换算为公历年月日
        /// </summary>
        public static Solar SolarFromInt(long g)
        {
            // Estimates the March-based year by dividing by 365.2425 days, scaled by 10000; the
            // check below steps back one year if the estimate overshot.
            long y = (10000 * g + 14780) / 3652425;
            // ddd is the day within the March-based year, 0 on March 1.
            long ddd = g - (365 * y + y / 4 - y / 100 + y / 400);
            if (ddd < 0)
            {
                y--;
                ddd = g - (365 * y + y / 4 - y / 100 + y / 400);
            }
            // Inverts the (m*306+5)/10 month formula: mi is the month counted from March, then
            // mapped to 1 to 12, with January and February moving into the next calendar year. For
            // example g = 730485 gives y 2000, ddd 0, mi 0, so month 3, day 1.
            long mi = (100 * ddd + 52) / 3060;
            long mm = (mi + 2) % 12 + 1;
            y = y + (mi + 2) / 12;
            long dd = ddd - (mi * 306 + 5) / 10 + 1;
            Solar s = new Solar();
            s.SolarYear = (int)y;
            s.SolarMonth = (int)mm;
            s.SolarDay = (int)dd;
            return s;
        }

        /// <summary>
        /// 是否为公历闰年
        /// </summary>
        public static bool IsLeapYear(int year)
        {
            // Gregorian rule: 1900 is not a leap year, 2000 is.
            return (year % 4 == 0 && year % 100 != 0) || year % 400 == 0;
        }

        /// <summary>
        /// 农历转换为公历
        /// </summary>
        public static Solar LunarToSolar(Lunar lunar)
        {
            // The index is the lunar year minus the table's first entry.
            int monthDays = LunarMonthDays[lunar.LunarYear - LunarMonthDays[0]];
            int leapMonth = GetBitInt(monthDays, 4, 13);
            int offset = 0;
            // A leap month is preceded by leapMonth months, the regular month of the same number
            // included. A regular month after the leap month has one extra month before it; with
            // leap month 2, month 3 has three before it (1, 2 and leap 2).
            int monthCount = leapMonth;
            if (!lunar.Isleap)
            {
                if (lunar.LunarMonth <= leapMonth || leapMonth == 0)
                    monthCount = lunar.LunarMonth - 1;
                else
                    monthCount = lunar.LunarMonth;
            }
            for (int i = 0; i < monthCount; i++)
            {
                // The month at sequence position i+1, with the leap month counted in its place,
                // has 30 days if bit 12-i is set, else 29.
                offset += GetBitInt(monthDays, 1, 12 - i) == 1 ? 30 : 29;
            }
            offset += lunar.LunarDay;

            // Solar11 entries hold year<<9 | month<<5 | day, unpacked by reading 12, 4 and 5 bits.
            int newYear = Solar11[lunar.LunarYear - Solar11[0]];
            int y = GetBitInt(newYear, 12, 9);
            int m = GetBitInt(newYear, 4, 5);
            int d = GetBitInt(newYear, 5, 0);
            // The offset is 1 on the lunar new year itself, hence the minus one when adding it to
            // the new year's day count.
            return SolarFromInt(SolarToInt(y, m, d) + offset - 1);
        }

        /// <summary>
        /// 公历转换为农历
        /// </summary>
        public static Lunar SolarToLunar(Solar solar)
        {
            Lunar lunar = new Lunar();
            int index = solar.SolarYear - Solar11[0];
            // Packs the date the same way as Solar11 (shifts bind tighter than |), so comparing
            // packed values compares dates. A date before that year's lunar new year belongs to
            // the previous lunar year, hence the index is lowered by one.
            int solarData = solar.SolarYear << 9 | solar.SolarMonth << 5 | solar.SolarDay;
            if (Solar11[index] > solarData)
                index--;

            int newYear = Solar11[index];
            int y = GetBitInt(newYear, 12, 9);
            int m = GetBitInt(newYear, 4, 5);
            int d = GetBitInt(newYear, 5, 0);
            long offset = SolarToInt(solar.SolarYear, solar.SolarMonth, solar.SolarDay) - SolarToInt(y, m, d);

            int monthDays = LunarMonthDays[index];
            int leapMonth = GetBitInt(monthDays, 4, 13);
            int lunarYear = index + Solar11[0];
            int lunarMonth = 1;
            // The offset counts days since the lunar new year; adding one makes it a 1-based day.
            offset++;
            // Subtracts month lengths in sequence, up to 13 months to allow for a leap month,
            // until the remaining days fit in the current month.
            for (int i = 0; i < 13; i++)
            {
                int days = GetBitInt(monthDays, 1, 12 - i) == 1 ? 30 : 29;
                if (offset > days)
                {
                    lunarMonth++;
                    offset -= days;
                }
                else
                {
                    break;
                }
            }
            int lunarDay = (int)offset;

            lunar.LunarYear = lunarYear;
            lunar.LunarMonth = lunarMonth;
            lunar.Isleap = false;
            // Sequence numbers after the leap month shift down by one, and the one right after it
            // is the leap month itself; with leap month 4, sequence 5 is leap month 4 and sequence
            // 6 is month 5.
            if (leapMonth != 0 && lunarMonth > leapMonth)
            {
                lunar.LunarMonth = lunarMonth - 1;
                if (lunarMonth == leapMonth + 1)
                    lunar.Isleap = true;
            }
            lunar.LunarDay = lunarDay;
            return lunar;
        }

        /// <summary>
        /// 农历数据 表示农历某年每月的天数以及闰月
        /// </summary>
        public static int[] LunarMonthDays =
        {
            1887,
            5780, 5802, 19157, 2742, 50359, 1198, 2646, 46378, 7466, 3412, 30122, 5482,
            67949, 2396, 5294, 43597, 6732, 6954, 36181, 2772, 4954, 18781, 2396, 54427,
            5274, 6730, 47781, 5800, 6868, 21210, 4790, 59703, 2350, 5270, 46667, 3402,
            3496, 38325, 1388, 4782, 18735, 2350, 52374, 6804, 7498, 44457, 2906, 1388,
            29294, 4700, 63789, 6442, 6804, 56138, 5802, 2772, 38235, 1210, 4698, 22827,
            5418, 63125, 3476, 5802, 43701, 2484, 5302, 27223, 2646, 70954, 7466, 3412,
            54698, 5482, 2412, 38062, 5294, 2636, 32038, 6954, 60245, 2772, 4826, 43357,
            2394, 5274, 39501, 6730, 72357, 5800, 5844, 53978, 4790, 2358, 38039, 5270,
            87627, 3402, 3496, 54708, 5484, 4782, 43311, 2350, 3222, 27978, 7498, 68965,
            2904, 5484, 45677, 4700, 6444, 39573, 6804, 6986, 19285, 2772, 62811, 1210,
            4698, 47403, 5418, 5780, 38570, 5546, 76469, 2420, 5302, 51799, 2646, 5414,
            36501, 3412, 5546, 18869, 2412, 54446, 5276, 6732, 48422, 6822, 2900, 28010,
            4826, 92509, 2394, 5274, 55883, 6730, 6820, 47956, 5812, 2778, 18779, 2358,
            62615, 5270, 5450, 46757, 3492, 5556, 27318, 4718, 67887, 2350, 3222, 52554,
            7498, 3428, 38252, 5468, 4700, 31022, 6444, 64149, 6804, 6986, 43861, 2772,
            5338, 35421, 2650, 70955, 5418, 5780, 54954, 5546, 2740, 38074, 5302, 2646,
            29991, 3366, 61011, 3412, 5546, 43445, 2412, 5294, 35406, 6732, 72998, 6820,
            6996, 52586, 2778, 2396, 38045, 5274, 6698, 23333, 6820, 64338, 5812, 2746,
            43355, 2358, 5270, 39499, 5450, 79525, 3492, 5548
        };

        /// <summary>
        /// 农历每年正月初一对应的公历日期（年 &lt;&lt; 9 | 月 &lt;&lt; 5 | 日）
        /// </summary>
        public static int[] Solar11 =
        {
            1887,
            966732, 967231, 967733, 968265, 968766, 969297, 969798, 970298, 970829, 971330, 971830, 972362,
            972863, 973395, 973896, 974397, 974928, 975428, 975929, 976461, 976962, 977462, 977994, 978494,
            979026, 979526, 980026, 980558, 981059, 981559, 982091, 982593, 983124, 983624, 984124, 984656,
            985157, 985656, 986189, 986690, 987191, 987722, 988222, 988753, 989254, 989754, 990286, 990788,
            991288, 991819, 992319, 992851, 993352, 993851, 994383, 994885, 995385, 995917, 996418, 996918,
            997450, 997949, 998481, 998982, 999483, 1000014, 1000515, 1001016, 1001548, 1002047, 1002578, 1003080,
            1003580, 1004111, 1004613, 1005113, 1005645, 1006146, 1006645, 1007177, 1007678, 1008209, 1008710, 1009211,
            1009743, 1010243, 1010743, 1011275, 1011775, 1012306, 1012807, 1013308, 1013840, 1014341, 1014841, 1015373,
            1015874, 1016404, 1016905, 1017405, 1017937, 1018438, 1018939, 1019471, 1019972, 1020471, 1021002, 1021503,
            1022035, 1022535, 1023036, 1023568, 1024069, 1024568, 1025100, 1025601, 1026102, 1026633, 1027133, 1027666,
            1028167, 1028666, 1029198, 1029699, 1030199, 1030730, 1031231, 1031763, 1032264, 1032764, 1033296, 1033797,
            1034297, 1034828, 1035329, 1035830, 1036362, 1036861, 1037393, 1037894, 1038394, 1038925, 1039427, 1039927,
            1040459, 1040959, 1041491, 1041992, 1042492, 1043023, 1043524, 1044024, 1044556, 1045057, 1045558, 1046090,
            1046590, 1047121, 1047622, 1048122, 1048654, 1049154, 1049655, 1050187, 1050689, 1051219, 1051720, 1052220,
            1052751, 1053252, 1053752, 1054284, 1054786, 1055285, 1055817, 1056317, 1056849, 1057349, 1057850, 1058382,
            1058883, 1059383, 1059915, 1060415, 1060947, 1061447, 1061947, 1062479, 1062981, 1063480, 1064012, 1064514,
            1065014, 1065545, 1066045, 1066577, 1067078, 1067578, 1068110, 1068611, 1069112, 1069642, 1070142, 1070674,
            1071175, 1071675, 1072207, 1072709, 1073209, 1073740, 1074241, 1074741, 1075273, 1075773, 1076305, 1076807,
            1077308, 1077839, 1078340, 1078840, 1079372, 1079871, 1080403, 1080904
        };
    }
}
