/*
 * SetData accepts a resource model but keeps nothing from it.
 */
using LabModel_2_0_0;

namespace RalvoRo
{
    public class ResModelInstance
    {
        public void SetData(ResModel data)
        {
        }
    }
}
