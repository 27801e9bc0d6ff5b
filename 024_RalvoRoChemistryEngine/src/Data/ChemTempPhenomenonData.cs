/*
 * Wraps a ChemTempPhenomenonRecord and turns its phenDataJson text into a cached
 * TempPhenExpression array on first read. The array is never null afterwards, and ids are stamped
 * only once, so repeated reads return the same objects and ids.
 */
using LitJson;

namespace RalvoRo.ChemistryEngine.Data
{
    class ChemTempPhenomenonData
    {
        TempPhenExpression[] tempPhens;

        public ChemTempPhenomenonRecord Record { get; private set; }

        public ChemTempPhenomenonData(ChemTempPhenomenonRecord record)
        {
            Record = record;
        }

        public TempPhenExpression[] TempPhens
        {
            get
            {
                if (tempPhens == null)
                {
                    // Empty text gives an empty array with no id pass, and non-empty text that
                    // parses to null also ends as an empty array.
                    if (string.IsNullOrEmpty(Record.phenDataJson))
                    {
                        tempPhens = new TempPhenExpression[0];
                    }
                    else {
                        tempPhens = JsonMapper.ToObject<TempPhenExpression[]>(Record.phenDataJson);

                        if (tempPhens == null)
                        {
                            tempPhens = new TempPhenExpression[0];
                        }
                        // Initialise phenomenon ids
                        ChemDataHelper.InitialisePhenID(tempPhens);
                    }
                }

                return tempPhens;
            }
        }
    }
}
