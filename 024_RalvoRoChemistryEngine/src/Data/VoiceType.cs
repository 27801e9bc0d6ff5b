namespace RalvoRo.ChemistryEngine.Data
{
    /// <summary>
    /// 声音类型 - 爆鸣、吱吱声
    /// </summary>
    public enum VoiceType
    {
        /// <summary>
        /// 吱吱声
        /// </summary>
        Si = 0,
        /// <summary>
        /// 爆鸣声
        /// </summary>
        Peng = 1
    }
}
