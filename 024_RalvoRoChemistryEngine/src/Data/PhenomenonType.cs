/*
 * Kinds of observable phenomenon; every member has an explicit value from 0 to 23, so reordering
 * the members keeps their numbers.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 现象类型
    /// </summary>
    public enum PhenomenonType
    {
        Gas = 0,
        Bubble = 1,
        Muddy = 2,
        Precipitate = 3,
        Discolour = 4,
        Flame = 5,
        Spark = 6,
        Light = 7,
        Smoke = 8,
        Fog = 9,
        Melt = 10,
        Liquefaction = 11,
        Evaporation = 12,
        Boiling = 13,
        Crystallization = 14,
        SeparateOut = 15,
        Endothermic = 16,
        Exothermic = 17,
        Voice = 18,
        Dissolve = 19,
        Move = 20,
        Layer = 21,
        Tyndall = 22,
        Flocculent = 23
    }
}
