/*
 * Lets a type fill, or be filled from, a LitJson JsonData record.
 */
using LitJson;

namespace SRInputDeviceLib
{
    public interface ICustomJsonSerializable
    {
        void DeSerialize(JsonData record);
        void Serialize(JsonData record);
    }
}
