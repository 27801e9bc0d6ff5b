/*
 * Holds the steps data model, and on SetData strips leading and trailing spaces from every step
 * title in place.
 */
using LabModel_2_0_0;

namespace RalvoRo
{
    public class StepsDataModelInstance
    {
        public StepsDataModel data = new StepsDataModel();

        public void SetData(StepsDataModel data)
        {
            this.data = data;
            FixedInvalidData();
        }

        private void FixedInvalidData()
        {
            foreach (var stepData in data.listStepData)
            {
                // Only the space character is trimmed; tabs stay. For example, "  Step 1 " becomes
                // "Step 1". One trim removes every leading or trailing space, so each loop body
                // runs at most once.
                var toTrim = " ";
                while (stepData.title.StartsWith(toTrim))
                {
                    stepData.title = stepData.title.TrimStart(toTrim.ToCharArray());
                }

                while (stepData.title.EndsWith(toTrim))
                {
                    stepData.title = stepData.title.TrimEnd(toTrim.ToCharArray());
                }
            }
        }
    }
}
