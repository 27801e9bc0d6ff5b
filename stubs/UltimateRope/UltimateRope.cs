// Stand-in for the third-party rope script UltimateRope (Ultimate Rope Editor), with the members 147's
// UltimateRopeLinkComponent calls, written from those calls. A procedural rope runs from RopeStart to the end node:
// Regenerate makes its links (nNumLinks children with capsule colliders, placed along the line; they do not move with
// the rope here, so their colliders are triggers and push nothing) and ties the end node's body to the start's with a
// ConfigurableJoint whose linear limit is the rope's length, so the engine's physics step keeps the two ends no
// further apart than the rope is long (a slack rope pulls nothing, a taut one pulls both ends together). A frozen
// rope holds its end node still (kinematic); DeleteRope removes links and tie.
using System.Collections.Generic;
using UnityEngine;

public class UltimateRope : MonoBehaviour
{
    public enum ERopeType
    {
        Procedural,
        LinkedObjects,
    }

    public enum EColliderType
    {
        None,
        Capsule,
        Box,
    }

    /// <summary>A segment of the rope: up to goNode, fLength long, made of nNumLinks links.</summary>
    public class RopeNode
    {
        public GameObject goNode;
        public float fLength = 1f;
        public int nNumLinks = 10;
        public EColliderType eColliderType = EColliderType.Capsule;
        /// <summary>Links without a collider between two with one.</summary>
        public int nColliderSkip;
    }

    public ERopeType RopeType = ERopeType.Procedural;
    public GameObject RopeStart;
    public List<RopeNode> RopeNodes = new List<RopeNode>();
    public int RopeLayer;
    public float RopeDiameter = 0.01f;
    public Material RopeMaterial;
    public float LinkMass = 0.05f;
    public float LinkJointAngularXLimit = 30f;
    public float LinkJointAngularYLimit = 30f;
    public float LinkJointAngularZLimit = 30f;
    public float LinkJointSpringValue;
    public float LinkJointDamperValue;
    public float LinkJointMaxForceValue;

    /// <summary>True once DeleteRope has run.</summary>
    public bool Deleted { get; private set; }
    /// <summary>True while the rope is frozen.</summary>
    public bool Frozen { get; private set; }

    private readonly List<GameObject> links = new List<GameObject>();
    private readonly List<ConfigurableJoint> ties = new List<ConfigurableJoint>();

    /// <summary>The link objects of the rope (in order from the start).</summary>
    public IList<GameObject> Links { get { return links.AsReadOnly(); } }

    /// <summary>Makes the links and the length tie of every node anew (bResetNonSettingData: nothing kept here).</summary>
    public void Regenerate(bool bResetNonSettingData)
    {
        Clear();
        Deleted = false;
        GameObject from = RopeStart;
        foreach (var node in RopeNodes)
        {
            if (from == null || node == null || node.goNode == null) continue;
            Vector3 a = from.transform.position, b = node.goNode.transform.position;
            int count = Mathf.Max(1, node.nNumLinks);
            float linkLength = node.fLength / count;
            for (int i = 0; i < count; i++)
            {
                var link = new GameObject("Link" + links.Count);
                link.layer = RopeLayer;
                link.transform.SetParent(transform, false);
                link.transform.position = Vector3.Lerp(a, b, (i + 0.5f) / count);
                if (node.eColliderType != EColliderType.None && (node.nColliderSkip <= 0 || i % (node.nColliderSkip + 1) == 0))
                {
                    var capsule = link.AddComponent<CapsuleCollider>();
                    capsule.radius = RopeDiameter * 0.5f;
                    capsule.height = linkLength;
                    capsule.isTrigger = true;
                }
                links.Add(link);
            }

            var startBody = from.GetComponent<Rigidbody>();
            var endBody = node.goNode.GetComponent<Rigidbody>();
            if (endBody != null)
            {
                var tie = node.goNode.AddComponent<ConfigurableJoint>();
                tie.autoConfigureConnectedAnchor = false;
                tie.connectedBody = startBody;
                tie.anchor = Vector3.zero;
                tie.connectedAnchor = startBody != null ? Vector3.zero : a;
                tie.xMotion = tie.yMotion = tie.zMotion = ConfigurableJointMotion.Limited;
                tie.linearLimit = new SoftJointLimit { limit = node.fLength };
                ties.Add(tie);
            }
            from = node.goNode;
        }
        ApplyFreeze();
    }

    /// <summary>A frozen rope keeps its end nodes where they are.</summary>
    public void FreezeRope(bool bFreeze)
    {
        Frozen = bFreeze;
        ApplyFreeze();
    }

    public void ChangeRopeDiameter(float fNewDiameter, float fNewColliderDiameterMultiplier, float fNewLinkLengthMultiplier)
    {
        RopeDiameter = fNewDiameter;
        foreach (var link in links)
        {
            var capsule = link.GetComponent<CapsuleCollider>();
            if (capsule != null) capsule.radius = fNewDiameter * 0.5f * fNewColliderDiameterMultiplier;
        }
    }

    /// <summary>Removes the links and ties (bResetNodePositions and bDeleteLinks as the script takes them).</summary>
    public void DeleteRope(bool bResetNodePositions, bool bDeleteLinks)
    {
        Frozen = false;
        ApplyFreeze();
        Clear();
        Deleted = true;
    }

    private void ApplyFreeze()
    {
        foreach (var node in RopeNodes)
        {
            var body = node != null && node.goNode != null ? node.goNode.GetComponent<Rigidbody>() : null;
            if (body != null) body.isKinematic = Frozen;
        }
    }

    private void Clear()
    {
        foreach (var link in links) if (link != null) Destroy(link);
        links.Clear();
        foreach (var tie in ties) if (tie != null) Destroy(tie);
        ties.Clear();
    }
}
