/*
 * Keeps a rolling history of one GameObject's world rotation, paired with each frame's delta time.
 * SetObject picks the object, Start turns recording on, and the owner must call Update every
 * frame. While recording is on, each call appends a sample, and once the stored times add up to
 * two seconds, the oldest sample is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SRSpeedInteractiveLib
{
    public class SRRotateSpeedTrajectory
    {
        private const float SAMPLELENGTHOFTIME = 2.0f;
        private GameObject _gObject;
        //开始、关闭
        private bool _enable;

        public bool Enable { get { return _enable; } }

        /// <summary>
        /// A null argument is ignored and the previous object kept; a new object stops recording
        /// but keeps samples already stored.
        /// </summary>
        public void SetObject(GameObject gObject)
        {
            if (null == gObject)
            {
                return;
            }
            _gObject = gObject;
            _enable = false;
        }

        public void Start()
        {
            if (null == _gObject)
            {
                return;
            }

            //开启
            if (!_enable)
            {
                _enable = true;
            }
        }

        public void End()
        {
            if (null == _gObject)
            {
                return;
            }
            //如果开始，关闭
            if (_enable)
            {
                _enable = false;
            }
        }

        /// <summary>
        /// ResetAllData also forgets the object, so Start does nothing until SetObject is called
        /// again; Clear keeps the object.
        /// </summary>
        public void ResetAllData()
        {
            _enable = false;
            _gObject = null;
            list_speedValue.Clear();
        }

        public void Clear()
        {
            _enable = false;
            list_speedValue.Clear();
        }

        //设置速度获取时，时间跨度
        public void SetTimeLengthForSpeedGetter(float length)
        {
            _timeRangeForRotateSpeed = length;
        }

        public Vector3 GetDirect()
        {
            if (null == _gObject)
            {
                return Vector3.zero;
            }

            return Vector3.zero;
        }

        public float GetSpeed()
        {
            if (null == _gObject)
            {
                return 0.0f;
            }
            return 0.0f;
        }

        //存储数据X秒钟的值（X--可以设置）
        private List<RotateSpeedDataGroup> list_speedValue = new List<RotateSpeedDataGroup>();

        //可以随时调整的时间长度
        private float _timeRangeForRotateSpeed = 0.02f;//单位50f/secound

        public void Update()
        {
            // _enable becomes true only through Start, which requires an object, so _gObject is
            // set whenever this guard passes.
            if (!_enable)
            {
                return;
            }

            RotateSpeedDataGroup rotateGroup = new RotateSpeedDataGroup()
            {
                rotateValue = _gObject.transform.rotation,
                Time = Time.deltaTime
            };

            SpeedDataListUpdate(rotateGroup);

        }

        private void SpeedDataListUpdate(RotateSpeedDataGroup group)
        {
            // The total is recomputed from all samples on each call. At a steady 0.02 s frame the
            // list grows to about 100 samples and then stays that size, one removed and one added
            // per call. Longer frames later make it span more than two seconds, and shorter ones
            // let the list grow again.
            float sumTime = 0;
            foreach (var s in list_speedValue)
            {
                sumTime += s.Time;
            }

            //如果判断的时间数据量，不满足最好长度（2f）
            if (sumTime < SAMPLELENGTHOFTIME)
            {
                list_speedValue.Add(group);
                return;
            }

            //如果已经存储了2秒的数据量，头弹出，尾载入，始终保证总长度为2秒钟
            if (sumTime >= SAMPLELENGTHOFTIME)
            {
                list_speedValue.RemoveAt(0);
                list_speedValue.Add(group);
            }
        }
    }
}
