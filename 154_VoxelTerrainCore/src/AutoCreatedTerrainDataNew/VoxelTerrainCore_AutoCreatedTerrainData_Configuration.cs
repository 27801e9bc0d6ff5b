/*
 * Loads terrain-generation settings from a JSON file and indexes them by code. ReadConfigFile
 * deserializes the file into TempConfiguration, whose lists mirror the JSON. The Configuration
 * constructor then copies the soil, vegetation, climate, animal, distant-view and mid-shot lists
 * into dictionaries keyed by each item's code field. Rules stay a list, and their code lists name
 * entries in those dictionaries. The remaining classes are plain records filled by the JSON
 * mapper, with field initializers supplying defaults for values the file omits.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelTerrainCore.AutoCreateTerrain;

namespace VoxelTerrainCore.AutoCreatedTerrainDataNew
{
  /// <summary>
  /// Used only as the deserialization target; a list absent from the JSON stays null, which the
  /// Configuration constructor checks before copying.
  /// </summary>
  internal class TempConfiguration
  {
    public List<Soil> SoilList;
    public List<Vegetation> VegetationList;
    public List<Climate> ClimateList;
    public List<Animal> AnimalList;
    public List<DistantView> DistantViewList;
    public List<MidShot> MidShotList;
    public List<Rule> RuleList;    
  }

  public class Configuration
  {
    public List<Rule> RuleList;

    public static Configuration ReadConfigFile(string path)
    {
      // RegisterImporter is static, so this conversion from double to float applies to every later
      // JsonMapper call in the process, and it is registered again on each read.
      LitJson.JsonMapper.RegisterImporter<double, float>(System.Convert.ToSingle);
      TempConfiguration tmpConfiguration;
      // The using block closes the file before the Configuration is built, even when
      // deserialization throws.
      using (System.IO.StreamReader streamReader = new System.IO.StreamReader(path))
      {
        tmpConfiguration = LitJson.JsonMapper.ToObject<TempConfiguration>(streamReader);
      }
      return new Configuration(tmpConfiguration);
    }

    /// <summary>
    /// Field initializers run before this body, so the dictionaries declared below already exist
    /// here. Dictionary.Add throws on a duplicate or null code, so one bad entry aborts the whole
    /// load.
    /// </summary>
    internal Configuration(TempConfiguration tempConfiguration)
    {
      if (tempConfiguration.SoilList != null)
      {
        foreach (Soil soil in tempConfiguration.SoilList)
        {
          SoilDict.Add(soil.SoilCode, soil);
        }
      }

      if (tempConfiguration.VegetationList != null)
      {
        foreach (Vegetation vegetation in tempConfiguration.VegetationList)
        {
          VegetationDict.Add(vegetation.VegetationCode, vegetation);
        }
      }

      if (tempConfiguration.ClimateList != null)
      {
        foreach (Climate climate in tempConfiguration.ClimateList)
        {
          ClimateDict.Add(climate.ClimateCode, climate);
        }
      }

      if (tempConfiguration.AnimalList != null)
      {
        foreach (Animal animal in tempConfiguration.AnimalList)
        {
          AnimalDict.Add(animal.AnimalCode, animal);
        }
      }

      if (tempConfiguration.DistantViewList != null)
      {
        foreach (DistantView distantView in tempConfiguration.DistantViewList)
        {
          DistantViewDict.Add(distantView.DistantViewCode, distantView);
        }
      }

      if (tempConfiguration.MidShotList != null)
      {
        foreach (MidShot midShot in tempConfiguration.MidShotList)
        {
          MidShotDict.Add(midShot.MidShotCode, midShot);
        }
      }

      // RuleList holds the deserialized list itself and is null when the file has no rules.
      RuleList = tempConfiguration.RuleList;
    }

    public Dictionary<string, Soil> SoilDict = new Dictionary<string, Soil>();
    public Dictionary<string, Vegetation> VegetationDict = new Dictionary<string, Vegetation>();
    public Dictionary<string, Climate> ClimateDict = new Dictionary<string, Climate>();
    public Dictionary<string, Animal> AnimalDict = new Dictionary<string, Animal>();
    public Dictionary<string, DistantView> DistantViewDict = new Dictionary<string, DistantView>();
    public Dictionary<string, MidShot> MidShotDict = new Dictionary<string, MidShot>();
  }

  public class Soil
  {
    public string SoilCode;
    public string SoilName;
    /// <summary>
    /// These defaults apply when the JSON omits a field: elevation from -100 to 9000, and both
    /// ratio ranges from 0 to 1. The terrain builders skip a soil if any of its ranges has zero
    /// width.
    /// </summary>
    public float MinElevation = -100;
    public float MaxElevation = 9000;
    public float MinRatio1;
    public float MaxRatio1 = 1;
    public float MinRatio2;
    public float MaxRatio2 = 1;

    public string Orientation;
    public string TextureJsonGuid;
    public string TextureName;
  }

  public class Vegetation
  {
    public string VegetationCode;
    public string VegetationName;
    public float MinElevation = -100;
    public float MaxElevation = 9000;
    public float MinRatio1;
    public float MaxRatio1 = 1;
    public float MinRatio2;
    public float MaxRatio2 = 1;
    public float MinScale = 1;
    public float MaxScale = 1;
    public string Orientation;
    public string SouthNorthDensity;
    public string SouthNorthHeight;
    public bool ParallelToHitNormal;
    public float Density;
    public float Threshold;
    public int Seed;
    public string DecorationJsonGuid;
    public string DecorationName;
    public int Octaves = 6;
    public float Persistence = 0.5f;
    public float Lacunarity = 2;

    /// <summary>
    /// Uses Seed unless useRandomSeed is set, in which case Unity's integer Random.Range picks a
    /// value from 0 up to but not including int.MaxValue.
    /// </summary>
    public PerlinNoise MakePerlinNoise(bool useRandomSeed = false)
    {
      return new PerlinNoise(useRandomSeed ? Random.Range(0, int.MaxValue) : Seed, Octaves, Persistence, Lacunarity);
    }
  }

  public class Climate
  {
    public string ClimateCode;
    public string ClimateName;
    public float MaxDayTemperature;
    public float MinDayTemperature;
    public float MaxDayHumidity;
    public float MinDayHumidity;
    public float AvgDayPrecipitation;
    public float AvgDayWindPower;
    public string WindDirection;
    public string Weather;
  }

  public class Animal
  {
    public string AnimalName;
    public string AnimalCode;
    public List<string> RelativeVegetationCodes;
    public float DistributionDensity;
  }

  public class DistantView
  {
    public string DistantViewCode;
    public string DistantViewGuid;
    public string DistantViewCategory;
  }

  public class MidShot
  {
    public string MidShotCode;
    public string MidShotName;
  }

  /// <summary>
  /// The terrain builders look up SoilCodes and VegetationCodes with the dictionary indexer, so a
  /// code missing from Configuration throws KeyNotFoundException there.
  /// </summary>
  public class Rule
  {
    public string RuleCode;
    public string RuleName;
    public List<string> SoilCodes;
    public List<string> VegetationCodes;
    public List<string> ClimateCodes;
    public List<string> AnimalCodes;
    public List<string> DistantViewCodes;
    public List<string> MidShotCodes;
    public string Keywords;
  }
}
