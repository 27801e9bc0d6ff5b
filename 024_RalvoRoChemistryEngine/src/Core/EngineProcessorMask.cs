/*
 * Bit flags selecting engine processors: each named mask is one distinct bit, combined with OR and
 * tested with AND; MASK_ALL sets all eight low bits.
 */
namespace RalvoRo.ChemistryEngine.Core
{
    /// <summary>
    /// 处理器掩码
    /// </summary>
    static class EngineProcessorMask
    {
        public const int MASK_ALL = 0xFF;
        public const int MASK_REACTION = 0x01; // 0b 0000 0001;
        public const int MASK_MIX = 0x02;
        public const int MASK_DISSOLVE = 0x04;
        public const int MASK_INDICATOR = 0x08;
        public const int MASK_HEAT = 0x10;
        public const int MASK_PHASE = 0x20;
        public const int MASK_NOTIFY = 0x40;
    }
}
