/*
 * Holds one channel of a container, read from a JSON object's Name, Height, Rate and Angle keys.
 * Only the keys present are copied, so a missing key leaves its field null or 0, and calling
 * SetJsonData again overwrites just the keys it is given.
 */
using LitJson;

namespace RalvoRo.ChemistryContainer
{
    class ChannelData
    {
        private const string Key_NAME = "Name";
        private const string Key_HEIGHT = "Height";
        private const string Key_RATE = "Rate";
        private const string Key_ANGLE = "Angle";

        public string name;
        public double height;
        public double rate;
        public double angle;

        public ChannelData(JsonData jsonDatas)
        {
            SetJsonData(jsonDatas);
        }

        public void SetJsonData(JsonData jsonDatas)
        {
            if (jsonDatas.ContainsKey(Key_NAME))
            {
                name = (string)jsonDatas[Key_NAME];
            }
            if (jsonDatas.ContainsKey(Key_HEIGHT))
            {
                height = (double)jsonDatas[Key_HEIGHT];
            }
            if (jsonDatas.ContainsKey(Key_RATE))
            {
                rate = (double)jsonDatas[Key_RATE];
            }
            if (jsonDatas.ContainsKey(Key_ANGLE))
            {
                angle = (double)jsonDatas[Key_ANGLE];
            }
        }
    }
}
