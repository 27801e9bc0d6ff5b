/*
 * Answers questions about an artifact dictionary by filtering it through FindData with ParaData
 * criteria. It then checks whether anything matched, or sums the Volume or Mass of the matches.
 */
using System.Collections.Generic;

namespace DallaVio
{
    internal static class GetArtifactData
    {
        public static bool ContainsArt(Dictionary<string, object> artifacts, params ParaData[] paraDatas)
        {
            var resultArt = FindData.FindArts(artifacts, paraDatas);
            // A null result from FindArts makes the lifted comparison false, so both no match and
            // no result give false.
            return resultArt?.Count > 0;
        }

        public static double GetArtsVolumeByPhyType(Dictionary<string, object> artifacts, List<string> phyType)
        {
            var resultArt = FindData.FindArts(artifacts, new ParaData(ArtifactProperty.PhyType, phyType));
            var datas = FindData.FindArtsPropertysDic(resultArt, new List<string>() { ArtifactProperty.Volume });
            if (datas == null)
                return 0;
            double volume = 0;
            foreach (var item in datas)
            {
                if (item.TryGetValue(ArtifactProperty.Volume, out object value))
                {
                    // Values are parsed from their text, so a non-numeric value throws
                    // FormatException. Artifacts without the key are skipped: volumes 10 and 2.5
                    // plus one artifact without Volume give 12.5.
                    volume += double.Parse(value.ToString());
                }
            }

            return volume;
        }

        public static double GetArtsMassByPhyType(Dictionary<string, object> artifacts, List<string> phyType)
        {
            var resultArt = FindData.FindArts(artifacts, new ParaData(ArtifactProperty.PhyType, phyType));
            var datas = FindData.FindArtsPropertysDic(resultArt, new List<string>() { ArtifactProperty.Mass });
            if (datas == null)
                return 0;
            double mass = 0;
            foreach (var item in datas)
            {
                if (item.TryGetValue(ArtifactProperty.Mass, out object value))
                {
                    mass += double.Parse(value.ToString());
                }
            }

            return mass;
        }
    }
}
