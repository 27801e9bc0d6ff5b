/*
 * A simpler sponge model that stores volume, elastic modulus and one contacting object's id,
 * contact area and mass. GetSinkHeight turns the object's weight into a sink depth.
 */
using UnityEngine;
namespace RenlaVia
{
    public class HaiMianModel : MechanicComponent
    {
        private float volume = 0;  //初始化海绵的
        private float tanXingMoLiang = 0;  //初始化弹性模量



        private string deskID;             //桌子id
        private float deskContactArea;     //桌子接触海绵的曲面面积？
        private float deskMass;            //桌子质量
        public void Init(float volume, float tanXingMoLiang)
        {
            this.volume = volume;
            this.tanXingMoLiang = tanXingMoLiang;
        }

        public void OnSuperOrDownPosition(string objID, float contactArea, float mass)
        {
            this.deskID = objID;
            this.deskContactArea = contactArea;
            this.deskMass = mass;
        }
        public float GetSinkHeight()
        {
            // A mass of 0, which is also the state before OnSuperOrDownPosition is called, returns
            // 0 without dividing by the area.
            if (this.deskMass == 0)
            {
                return 0;
            }
            //sinkHeight是需要存储起来并传输过去的值
            float sinkHeight = this.deskMass * MechanicEngineConfig.g/ deskContactArea *Mathf.Pow(10,-4) * volume / (tanXingMoLiang)/ deskContactArea;
            return sinkHeight;
        }
    }
}
