using System.Collections.Generic;
using UnityEngine;

// Small types the part's files use and the tree lacks: the container key of agents, the move speed sampler,
// the cursor records and the key movement records. Written from their callers.
namespace SRInputInteractiveLib
{
    /// <summary>The container key agents are registered under.</summary>
    public static class DIType
    {
        public const string Agent = "Agent";
    }

    /// <summary>
    /// Samples a dragged object's positions while enabled (one per Update) and gives the speed and direction
    /// of its motion over the last time span (SetTimeLengthToGetSpeed, 0.1 s unless set).
    /// </summary>
    public class SRMoveSpeedTrajectory
    {
        private const float SAMPLELENGTHOFTIME = 2.0f;
        private GameObject _gObject;
        private bool _enable;
        private float _timeLength = 0.1f;
        private readonly List<MoveSpeedDataGroup> list_speedValue = new List<MoveSpeedDataGroup>();

        public void SetObject(GameObject gObject)
        {
            if (gObject == null) return;
            _gObject = gObject;
            _enable = false;
        }

        public void SetTimeLengthToGetSpeed(float length)
        {
            _timeLength = length;
        }

        public void Start()
        {
            if (_gObject == null) return;
            _enable = true;
            list_speedValue.Add(new MoveSpeedDataGroup { Position = _gObject.transform.position, Time = 0f });
        }

        public void End()
        {
            if (_gObject == null) return;
            if (_enable) Update();
            _enable = false;
        }

        public void Clear()
        {
            _enable = false;
            list_speedValue.Clear();
        }

        public void Update()
        {
            if (!_enable || _gObject == null) return;
            list_speedValue.Add(new MoveSpeedDataGroup { Position = _gObject.transform.position, Time = Time.deltaTime });
            float sum = 0f;
            for (int i = list_speedValue.Count - 1; i > 0; i--) sum += list_speedValue[i].Time;
            while (list_speedValue.Count > 2 && sum - list_speedValue[1].Time >= SAMPLELENGTHOFTIME)
            {
                sum -= list_speedValue[1].Time;
                list_speedValue.RemoveAt(0);
            }
        }

        /// <summary>The way covered over the last time span.</summary>
        private Vector3 Displacement(out float time)
        {
            time = 0f;
            if (list_speedValue.Count < 2) return Vector3.zero;
            int last = list_speedValue.Count - 1;
            int first = last;
            while (first > 0 && time < _timeLength)
            {
                time += list_speedValue[first].Time;
                first--;
            }
            return list_speedValue[last].Position - list_speedValue[first].Position;
        }

        public Vector3 GetDirect()
        {
            float time;
            return Displacement(out time).normalized;
        }

        public float GetSpeed()
        {
            float time;
            Vector3 way = Displacement(out time);
            return time > 0f ? way.magnitude / time : 0f;
        }
    }

    /// <summary>A cursor's VR look: the models on the left and right hand and their offset.</summary>
    public class VRInfo
    {
        public string leftModel;
        public string rightModel;
        public Vector3 offset;

        public VRInfo(string leftModel, string rightModel, Vector3 offset)
        {
            this.leftModel = leftModel;
            this.rightModel = rightModel;
            this.offset = offset;
        }
    }

    /// <summary>A cursor's desktop look: its texture and hot spot.</summary>
    public class PCInfo
    {
        public string texPath;
        public Vector2 hotspot;

        public PCInfo(string texPath, Vector2 hotspot)
        {
            this.texPath = texPath;
            this.hotspot = hotspot;
        }
    }

    /// <summary>A registered cursor: its VR and desktop looks and its level.</summary>
    public class CursorInfo
    {
        public VRInfo vrInfo;
        public PCInfo pcInfo;
        public uint level;

        public CursorInfo(VRInfo vrInfo, PCInfo pcInfo, uint level)
        {
            this.vrInfo = vrInfo;
            this.pcInfo = pcInfo;
            this.level = level;
        }
    }

    /// <summary>A key-moved property's speed: start speed, acceleration and direction.</summary>
    public class SRSpeedInfo
    {
        public Vector3 moveSpeed;
        public Vector3 addSpeed;
        public Vector3 direction;
    }

    /// <summary>A physical axis a key-moved property follows: its direction, main axis and combined axes.</summary>
    public class PhysicalAxis
    {
        public string propertyName;
        public Vector3 direction;
        public string mainAxis;
        public List<string> combineAxis;
    }
}
