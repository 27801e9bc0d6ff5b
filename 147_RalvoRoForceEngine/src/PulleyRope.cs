/*
 * Maintains a tube mesh on a body object, shaped as a rope between two end transforms. Straight
 * ropes use PointController.PointList. Other rope types wrap an arc around a pulley whose radius
 * and centre are read from its capsule or sphere collider. UpdateRopeMesh rebuilds only when an
 * end has moved. Each rebuild computes per-point rotations and passes points, rotations and radius
 * to the tube renderer.
 */
using System.Linq;
using UnityEngine;

namespace RalvoRo.ForceEngine
{
    public class PulleyRope : IPulleyRope
    {
        public string Id { get; private set; }

        public float Radius { get; set; }

        VLabRopeTubeRenderer tube;
        int _ropeEdges = 6, LineMaxPointNum = 3;
        Vector3[] LinePoint;
        float _ropeRadiues = 0.01f;
        Vector3[] InputPoint = new Vector3[2];
        private Transform _SNode, _ENode, _Body;
        Vector3 centpos = Vector3.zero;
        /// <summary>
        /// Up vector of the first point from the previous rebuild. Reusing it keeps the tube's
        /// twist stable between rebuilds; zero means no frame has been built yet.
        /// </summary>
        private Vector3 pastUp = Vector3.zero;

        RopeLineType _RopeType;
        Transform pulleyTrans;

        public PulleyRope(string pulleyId, Transform _startpath, Transform _endpath, Transform _body, Material _mat,
                float _radius, Transform _pulleyobj, int type)
        {
            Id = pulleyId;
            _ropeRadiues = _radius;
            _SNode = _startpath;
            _ENode = _endpath;
            _Body = _body;
            _RopeType = (RopeLineType)type;
            pulleyTrans = _pulleyobj;

            // Must run before ReCaculatePoint so that Radius and centpos hold the pulley's values
            // for the first arc.
            UpdatePulleyTrans();

            if (null == tube)
            {
                tube = new VLabRopeTubeRenderer(_body.gameObject, _mat, false);
                tube.SetEdgeCount(_ropeEdges);
                tube.calculateTangents = true;

            }

            InputPoint[0] = _SNode.position;
            InputPoint[1] = _ENode.position;
            ReCaculatePoint(InputPoint);
            
        }

        /// <summary>
        /// The collider radius is scaled by lossyScale.x only. A collider that is neither a capsule
        /// nor a sphere leaves Radius and centpos unchanged (0 and zero at first).
        /// </summary>
        void UpdatePulleyTrans()
        {
            if (null != pulleyTrans)
            {
                if (_RopeType != RopeLineType.StraightLine)
                {
                    Collider _pulleycollider = pulleyTrans.gameObject.GetComponent<Collider>();
                    if (_pulleycollider is CapsuleCollider)
                    {
                        Radius = ((_pulleycollider as CapsuleCollider).radius) * pulleyTrans.lossyScale.x;
                        centpos = pulleyTrans.TransformPoint((_pulleycollider as CapsuleCollider).center);
                    }
                    else if (_pulleycollider is SphereCollider)
                    {
                        Radius = (_pulleycollider as SphereCollider).radius * pulleyTrans.lossyScale.x;
                        centpos = pulleyTrans.TransformPoint((_pulleycollider as SphereCollider).center);
                    }

                }

            }
        }

        public void ReCaculatePoint(Vector3[] JointPositions)
        {
            if (_RopeType == RopeLineType.StraightLine)
            {
                // Integer division: with two joints, 3/2 = 1, so PointList returns two points, the
                // second equal to the end joint. Index 0 is then overwritten with the exact start.
                LinePoint = PointController.PointList(JointPositions.ToArray(), LineMaxPointNum / JointPositions.Length);
                LinePoint[0] = JointPositions[0];
            }
            else
            {
                UpdatePulleyTrans();
                LinePoint = PointController.CirclePointList(JointPositions.ToArray(), centpos, Radius, 120, _RopeType,Id);
            }
            UpdateMesh(LinePoint);
        }

        private void UpdateMesh(Vector3[] JointPositions)
        {
            if (tube == null || JointPositions == null) return;

            tube.SetPointsAndRotations(JointPositions, GetRotations(JointPositions));
            tube.SetRadius(_ropeRadiues);
            tube.Update();
        }

        /// <summary>
        /// Forward is the sum of the adjacent segment directions for interior points and the
        /// segment itself at the ends, or last plus first when the rope is closed. up is carried
        /// from point to point and re-orthogonalised against each forward so the frame turns
        /// smoothly. Each rotation looks along -right with that up, and zero-forward points such as
        /// duplicates get identity.
        /// </summary>
        Quaternion[] GetRotations(Vector3[] points)
        {
            Vector3[] forwards = new Vector3[points.Length];
            Quaternion[] rotations = new Quaternion[points.Length];
            Vector3 forward, up;

            // Calculate forward for each point:
            for (int i = 0; i < points.Length - 1; ++i)
                forwards[i] = points[i + 1] - points[i];

            if (points.Length > 1)
                forwards[points.Length - 1] = forwards[points.Length - 2];

            // If the first segment is vertical, Vector3.up would be parallel to it, so
            // Vector3.right is used instead.
            if (pastUp == Vector3.zero)
                up = (forwards[0].x == 0f && forwards[0].z == 0f) ? Vector3.right : Vector3.up;
            else
                up = pastUp;

            for (int i = 0; i < points.Length; ++i)
            {
                if (i != 0 && i != points.Length - 1)
                    forward = (forwards[i] + forwards[i - 1]);
                else if (points[0] == points[points.Length - 1])
                    forward = forwards[points.Length - 1] + forwards[0];
                else
                    forward = forwards[i];


                if (forward == Vector3.zero)
                    rotations[i] = Quaternion.identity;
                else
                {
                    forward.Normalize();

                    var right = Vector3.Cross(up, forward);

                    // A zero cross product means up is parallel to forward, so a fixed fallback
                    // axis keeps the frame defined.
                    if (right == Vector3.zero)
                        right = Vector3.Cross(new Vector3(-0.3f, 0.1f, 0f), new Vector3(0f, 0f, 0.4f));

                    up = Vector3.Cross(forward, right);
                    // Remember the first segment's normal for the next update
                    if (i == 0) pastUp = up;

                    if (right != Vector3.zero)
                        rotations[i].SetLookRotation(-right, up);
                }
            }

            return rotations;
        }

        public void UpdateRopeMesh()
        {
            if (null == _SNode || null == _ENode)
            {
                return;
            }

            // Rebuilds only when either end moved more than 0.0001 since the last rebuild.
            if (Vector3.Distance(InputPoint[0], _SNode.transform.position) > 0.0001 ||
                Vector3.Distance(InputPoint[1], _ENode.transform.position) > 0.0001)
            {
                InputPoint[0] = _SNode.transform.position;
                InputPoint[1] = _ENode.transform.position;
                ReCaculatePoint(InputPoint);
            }
        }

        /// <summary>
        /// Collapses the tube onto two points at the origin, then detaches the mesh. The body needs
        /// a MeshFilter.
        /// </summary>
        public void DestroyRopeMesh()
        {
            var P = new System.Collections.Generic.List<Vector3>();
            P.Add(Vector3.zero); P.Add(Vector3.zero);
            UpdateMesh(P.ToArray());
            P.Clear();
            _Body.gameObject.GetComponent<MeshFilter>().mesh = null;  
        }
    }
}
