/*
 * Holds the shared string names used to key and describe artifact, matter, reaction and phenomenon
 * data in the chemistry bridge. Helper uses them as keys when copying engine data into Lua tables
 * and when building phenomenon dictionaries. GetArtifactData uses them to filter artifacts and to
 * read Volume and Mass. The remaining entries supply string values rather than keys. Every value
 * equals its field name except ShapeType, so keys typed by hand elsewhere must match these texts
 * exactly, including case.
 */
namespace DallaVio
{
    /// <summary>
    /// The fields are static readonly rather than const, so they cannot appear in switch case
    /// labels or attribute arguments; compare against them with Equals or ==, as Helper does.
    /// </summary>
    public static class ArtifactProperty
    {
        public static readonly string ArtifactID = "ArtifactID";

        public static readonly string CnName = "CnName";

        public static readonly string IsFlammable = "IsFlammable";

        public static readonly string PhyType = "PhyType";

        public static readonly string OperateTypes = "OperateTypes";

        /// <summary>
        /// This is the only field whose text differs from its name. It stores "ShType", the same
        /// spelling as the ShType member on the engine's ArtifactComponent, while the KVC key
        /// exposed by ChemistryArtifactAction is "ShapeType".
        /// </summary>
        public static readonly string ShapeType = "ShType";

        /// <summary>
        /// Helper.ArtPropertysToLuaTable skips any property under this key when it copies artifact
        /// properties to Lua.
        /// </summary>
        public static readonly string ArtOperateTypeData = "ArtOperateTypeData";

        /// <summary>
        /// The property value under this key is expected to be a List&lt;ChemMatterInfo&gt;. Helper
        /// writes it into an existing nested Lua table instead of copying the object itself.
        /// </summary>
        public static readonly string MatterInfos = "MatterInfos";

        public static readonly string Volume = "Volume";

        public static readonly string Mass = "Mass";

        public static readonly string ContainerID = "ContainerID";

        public static readonly string LinkContainerID = "LinkContainerID";

        public static readonly string ArtifactCount = "ArtifactCount";

        public static readonly string IsBeamLight = "IsBeamLight";

        public static readonly string IsElectric = "IsElectric";

        public static readonly string IsOnFire = "IsOnFire";

        public static readonly string IsShock = "IsShock";

        public static readonly string IsStir = "IsStir";

        public static readonly string LightPower = "LightPower";

        public static readonly string Pressure = "Pressure";

        public static readonly string PureHeatAmount = "PureHeatAmount";

        public static readonly string SpecHeatCoefficient = "SpecHeatCoefficient";

        public static readonly string SpeedRate = "SpeedRate";

        public static readonly string Temperature = "Temperature";

        public static readonly string MatNames = "MatNames";

        public static readonly string ElectricCurrent = "ElectricCurrent";

        public static readonly string ElectricPotential = "ElectricPotential";

        /// <summary>
        /// Helper.MatterInfosToLuaTable writes these four lower-case keys into each matter's
        /// sub-table, one per ChemMatterInfo field.
        /// </summary>
        public static readonly string matName = "matName";

        public static readonly string color = "color";

        public static readonly string massPercent = "massPercent";

        public static readonly string volumePercent = "volumePercent";

        public static readonly string ChangeVolume = "ChangeVolume";

        public static readonly string ChangeMass = "ChangeMass";

        public static readonly string None = "None";
        public static readonly string Add = "Add";
        public static readonly string New = "New";
        public static readonly string TransIn = "TransIn";
        public static readonly string TransOut = "TransOut";
        public static readonly string TakeOut = "TakeOut";
        public static readonly string TakeAway = "TakeAway";
        public static readonly string Mix = "Mix";
        public static readonly string Mixed = "Mixed";
        public static readonly string React = "React";
        public static readonly string Delete = "Delete";

        public static readonly string Solution = "Solution";
        public static readonly string Gas = "Gas";
        public static readonly string Solid = "Solid";
        public static readonly string Liquid = "Liquid";
        public static readonly string Block = "Block";
        public static readonly string Powder = "Powder";
        public static readonly string Flocculent = "Flocculent";
        public static readonly string Flake = "Flake";
        public static readonly string Filiform = "Filiform";
        public static readonly string Strip = "Strip";
        public static readonly string Graininess = "Graininess";
        public static readonly string Globular = "Globular";
        public static readonly string Smog = "Smog";
        public static readonly string Suspension = "Suspension";

        /// <summary>
        /// These texts match what bool.ToString() produces in .NET, which is the form a boolean
        /// takes after Helper.Convert turns table values into strings.
        /// </summary>
        public static readonly string True = "True";
        public static readonly string False = "False";

        public static readonly string Formula = "Formula";

        public static readonly string State = "State";

        /// <summary>
        /// Helper.PhenomenonDataToDictionary fills a dictionary with exactly these four keys from a
        /// PhenomenonNotifyData.
        /// </summary>
        public static readonly string PhenomenonDesc = "PhenomenonDesc";

        public static readonly string PhenomenonID = "PhenomenonID";

        public static readonly string PhenomenonState = "PhenomenonState";

        public static readonly string PhenomenonType = "PhenomenonType";

        public static readonly string relatedArtifacts = "relatedArtifacts";

        public static readonly string phenType = "phenType";

        public static readonly string Bubble = "Bubble";

        public static readonly string Muddy = "Muddy";

        public static readonly string Precipitate = "Precipitate";

        public static readonly string Discolour = "Discolour";

        public static readonly string Flame = "Flame";

        public static readonly string Spark = "Spark";

        public static readonly string Light = "Light";

        public static readonly string Smoke = "Smoke";

        public static readonly string Fog = "Fog";

        public static readonly string Melt = "Melt";

        public static readonly string Liquefaction = "Liquefaction";

        public static readonly string Evaporation = "Evaporation";

        public static readonly string Boiling = "Boiling";

        public static readonly string Crystallization = "Crystallization";

        public static readonly string SeparateOut = "SeparateOut";

        public static readonly string Endothermic = "Endothermic";

        public static readonly string Exothermic = "Exothermic";

        public static readonly string Voice = "Voice";

        public static readonly string Move = "Move";

        public static readonly string Layer = "Layer";

        public static readonly string Tyndall = "Tyndall";
    }
}
