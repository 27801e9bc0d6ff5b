namespace RalvoRo.ChemistryEngine.Data
{
    public enum ShapeType
    {
        /// <summary>
        /// Only None is numbered. The rest take 1 to 10 in order, so inserting a member renumbers
        /// the later ones.
        /// </summary>
        None = 0,
        /// <summary>
        /// 块状
        /// </summary>
        Block,
        /// <summary>
        /// 粉末
        /// </summary>
        Powder,
        /// <summary>
        /// 絮状
        /// </summary>
        Flocculent,
        /// <summary>
        /// 小片状
        /// </summary>
        Flake,
        /// <summary>
        /// 丝状
        /// </summary>
        Filiform,
        /// <summary>
        /// 短棒状
        /// </summary>
        Strip,
        /// <summary>
        /// 颗粒状
        /// </summary>
        Graininess,
        /// <summary>
        /// 球形
        /// </summary>
        Globular,
        /// <summary>
        /// 烟
        /// </summary>
        Smog,
        /// <summary>
        /// 悬浊液
        /// </summary>
        Suspension
    }
}
