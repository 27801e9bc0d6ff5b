/*
 * Holds the teaching info model, which SetData replaces by reference without checks.
 */
using LabModel_2_0_0;

namespace RalvoRo
{
    public class TeachInfoModelInstance
    {
        public TeachInfoModel data = new TeachInfoModel();

        public void SetData(TeachInfoModel data)
        {
            this.data = data;
        }
    }
}
