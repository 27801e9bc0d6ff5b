/*
 * Field holder for one phenomenon as read from JSON, and the base of IndicatorPhenExpression.
 * After each parse the ChemDataHelper parsers overwrite its id with a new GUID string. Reference
 * fields such as relative_matter and conditions stay null when the JSON omits them.
 */
using RalvoRo.ChemistryEngine.Events;

namespace RalvoRo.ChemistryEngine.Data
{
    class PhenomenonExpression
    {
        public string id;
        public PhenomenonType type;
        public PhenomenonSize size;
        public PhenomenonAmount amount;
        public PhenomenonPosition position;
        public RelativeMatter relative_matter = null;
        public RelatedMatter[] relatedMatters = null;
        public string color;
        public ShapeType shape;
        public PhenomenonStrength strength;
        public VoiceType voice;
        public HeatAmount exothermal;
        public HeatAmount endothermal;
        public MoveType moveType;
        public ConditionExpression[] conditions = null;
        public RelativeMatter[] layerMatters = null;
    }
}
