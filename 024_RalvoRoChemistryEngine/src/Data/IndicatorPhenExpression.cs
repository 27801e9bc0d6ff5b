/*
 * Phenomenon expression with an added phColors key-frame set, which stays null unless the JSON
 * sets it.
 */
namespace RalvoRo.ChemistryEngine.Data
{
    class IndicatorPhenExpression : PhenomenonExpression
    {
        public Common.DSKeyFrames phColors = null;
    }
}
