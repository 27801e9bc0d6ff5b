/*
 * Runs a singleton physics simulation over MechanicObjects that are registered under generated
 * GUID strings. Init loads the configuration and creates a persistent helper GameObject, and
 * StartSimulation/StopSimulation enable or disable the objects and gate Update. Each Update first
 * handles the collisions queued by AddCollision. It then groups objects connected by links into
 * clusters and computes forces once per cluster. Last, it advances every root object that is not
 * in a disabled cluster. The LinkTwoObject overloads add an entry on both objects, and RemoveLink
 * removes both sides or detaches a parent-child hook; the per-step sets and the contact-order list
 * are rebuilt during force analysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RenlaVia
{
    public class MechanicEngine
    {
        private static MechanicEngine _instance;
        private MechanicEngine() { }
        /// <summary>
        /// Creates the instance on the first call, and every later call returns that same object;
        /// Clear empties its registry but keeps the instance.
        /// </summary>
        public static MechanicEngine GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MechanicEngine();
            }

            return _instance;
        }

        /// <summary>
        /// Each call loads the configuration through MechanicEngineData and creates a new
        /// GameObject carrying MechanicEngineHelper, marked DontDestroyOnLoad so it survives scene
        /// loads; calling Init twice leaves two helper objects.
        /// </summary>
        public void Init(string configPath)
        {
            MechanicEngineData.GetInstance().InitConfigData(configPath);

            var helperObject = new GameObject("MechanicEngine");
            helperObject.AddComponent<MechanicEngineHelper>();

            GameObject.DontDestroyOnLoad(helperObject);
        }

        /// <summary>
        /// Only empties the registry: unlike RemoveObject, it does not call OnDestroy on the
        /// objects, and queued collisions, links and the simulation flag are left as they are.
        /// </summary>
        public void Clear()
        {
			_dictForceObject.Clear ();
        }

        private bool _startSimulation = false;
        /// <summary>
        /// Enables the objects registered at this moment before opening the gate in Update; objects
        /// added later are not touched by this call.
        /// </summary>
        public void StartSimulation()
        {
            SetAllUnityPhysicHelperEnabled(true);
            _startSimulation = true;
        }

        public void StopSimulation()
        {
            _startSimulation = false;
            SetAllUnityPhysicHelperEnabled(false);
        }

        private void SetAllUnityPhysicHelperEnabled(bool enabled)
        {
            foreach (MechanicObject obj in _dictForceObject.Values)
            {
                obj.SetEnable(enabled);
            }
        }

        /// <summary>
        /// Registry of every simulated object keyed by its GUID; both passes in Update walk it in
        /// dictionary order.
        /// </summary>
        private Dictionary<string, MechanicObject> _dictForceObject = new Dictionary<string, MechanicObject>();

        /// <summary>
        /// Collisions queued since the last step; AddCollision keeps at most one entry per
        /// unordered pair, and Update drains the list at its start.
        /// </summary>
        private List<MechanicCollision> _listCollisionData = new List<MechanicCollision>();
        /// <summary>
        /// Objects already covered this step, either as children or as members of an analysed
        /// cluster, so that each cluster is analysed once.
        /// </summary>
        private HashSet<MechanicObject> _setUpdateObject = new HashSet<MechanicObject>();
        /// <summary>
        /// Members of any cluster that contains a disabled object; the second pass of Update skips
        /// them.
        /// </summary>
        private HashSet<MechanicObject> _setDisableObject = new HashSet<MechanicObject>();

        /// <summary>
        /// Guard against re-entry: a nested call made while a step is still running returns at
        /// once.
        /// </summary>
        private bool _isUpdateFinish = true;
        public void Update(float dt)
        {
            if (!_startSimulation)
            {
                return;
            }

            if (!_isUpdateFinish)
            {
                return;
            }

            _isUpdateFinish = false;

            // Queued collisions are handled before the sets are cleared and forces are analysed,
            // and the list is then emptied so each queued pair is processed once.
            foreach (MechanicCollision collision in _listCollisionData)
            {
                CollisionHandle(collision);
            }

            _listCollisionData.Clear();
            _setUpdateObject.Clear();
            _setDisableObject.Clear();

            // First pass: an object with a parent is only marked as handled and is never analysed
            // as a root. Each uncovered root starts a cluster analysis, which marks every linked
            // member. For example, if A is linked to B and C, analysing A marks B and C, so they
            // are skipped when the loop reaches them.
            foreach (var pair in _dictForceObject)
            {
                if (!_setUpdateObject.Contains(pair.Value))
                {
                    if (pair.Value.GetParent() != null)
                    {
                        _setUpdateObject.Add(pair.Value);
                    }
                    else
                    {
                        AnalysisForce(pair.Value);
                    }
                }
            }

            // Second pass: only parentless objects advance by dt, and the members of disabled
            // clusters are held in place.
            foreach (var pair in _dictForceObject)
            {
                if (!_setDisableObject.Contains(pair.Value) && (pair.Value.GetParent() == null))
                {
                    pair.Value.Update(dt);
                }
            }

            _isUpdateFinish = true;
        }

        private void CollisionHandle(MechanicCollision collision)
        {
            CollisionEnergyTransfer.HandleCollisionEnergyTransfer(collision);
        }

        /// <summary>
        /// Returns null for a null GameObject; otherwise it wraps the object with a fresh GUID and
        /// stores it directly, without the duplicate check of the internal overload.
        /// </summary>
        public MechanicObject AddObject(float mass, GameObject unityObject, bool isStatic)
        {
            if (unityObject == null)
            {
                return null;
            }

            string guid = GuidGenerate.GetGuid();

            MechanicObject obj = new MechanicObject();
            obj.Init(guid, unityObject, isStatic, mass);
            _dictForceObject[guid] = obj;

            return obj;
        }

        /// <summary>
        /// Does nothing for null objects or for objects whose GUID is not registered.
        /// </summary>
        public void EnableGravity(MechanicObject forceObject, bool enable)
        {
            if (forceObject == null)
            {
                return;
            }

            if (_dictForceObject.ContainsKey(forceObject.GetGuid()))
            {
                forceObject.EnableGravity(enable);
            }
        }

        /// <summary>
        /// Registers an object that has already been built; if the GUID is already present the call
        /// is ignored, so the first entry stays.
        /// </summary>
        internal void AddObject(MechanicObject obj)
        {
            string guid = obj.GetGuid();
            if (_dictForceObject.ContainsKey(guid))
            {
                return;
            }

            _dictForceObject[guid] = obj;
        }

        /// <summary>
        /// Calls OnDestroy and removes the object only when it is registered; link entries held by
        /// other objects are not removed here.
        /// </summary>
        public void RemoveObject(MechanicObject forceObject)
        {
            if (forceObject == null)
            {
                return;
            }

            if (_dictForceObject.ContainsKey(forceObject.GetGuid()))
            {
                forceObject.OnDestroy();
                _dictForceObject.Remove(forceObject.GetGuid());
            }
        }

        /// <summary>
        /// When ignoring, trigger colliders on either side are skipped, so triggers keep reporting;
        /// when restoring (ignore false), every pair is passed through. Null entries are not
        /// filtered out.
        /// </summary>
        public void IgnoreObjectCollision(MechanicObject obj1, MechanicObject obj2, bool ignore)
        {
            Collider[] obj1Colliders = obj1.colliders_on_model;
            Collider[] obj2Colliders = obj2.colliders_on_model;

            for (int i = 0; i < obj1Colliders.Length; i++)
            {
                if (!ignore || (obj1Colliders[i] == null || !obj1Colliders[i].isTrigger))
                {
                    for (int j = 0; j < obj2Colliders.Length; j++)
                    {
                        if (!ignore || (obj2Colliders[j] == null || !obj2Colliders[j].isTrigger))
                        {
                            Physics.IgnoreCollision(obj1Colliders[i], obj2Colliders[j], ignore);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Getter-based overload: HookToPoint and Line put an entry on each object that points at
        /// the other, with the getters swapped so each side lists its own getter first; any other
        /// link type is ignored.
        /// </summary>
        public void LinkTwoObject(MechanicObject fromObject, HookPositionGetter fromGetter, MechanicObject toObject, HookPositionGetter toGetter, LinkType linkType)
        {
            if (fromObject == null || toObject == null || (linkType == LinkType.None))
            {
                return;
            }

            switch (linkType)
            {
                case LinkType.HookToPoint:
                    var linkData1 = new RelativeLinkDirectionLinkData(linkType, toObject, fromGetter, toGetter);
                    fromObject.AddLinkObject(linkData1);

                    var linkData2 = new RelativeLinkDirectionLinkData(linkType, fromObject, toGetter, fromGetter);
                    toObject.AddLinkObject(linkData2);
                    break;
                case LinkType.Line:
                    fromObject.AddLinkObject(new LineLinkData(toObject, fromGetter, toGetter));
                    toObject.AddLinkObject(new LineLinkData(fromObject, toGetter, fromGetter));
                    break;
            }
        }

        /// <summary>
        /// Direction-based overload. HookToObject makes fromObject a child of toObject, so Update
        /// treats it as a non-root. Every other link type except None, HookToPoint and Line falls
        /// to the default branch. There each side stores the direction toward its partner: with
        /// linkDirection (0,1,0), fromObject gets (0,-1,0) and toObject gets (0,1,0).
        /// </summary>
        public void LinkTwoObject(MechanicObject fromObject, MechanicObject toObject, Vector3 linkDirection, LinkType linkType)
        {
            if (fromObject == null || toObject == null || (linkType == LinkType.None))
            {
                return;
            }

            switch (linkType)
            {
                case LinkType.HookToObject:
                    toObject.AddChild(fromObject);
                    break;
                case LinkType.HookToPoint:
                    var linkData1 = new RelativeLinkDirectionLinkData(linkType, toObject, fromObject);
                    fromObject.AddLinkObject(linkData1);

                    var linkData2 = new RelativeLinkDirectionLinkData(linkType, fromObject, toObject);
                    toObject.AddLinkObject(linkData2);
                    break;
                case LinkType.Line:
                    fromObject.AddLinkObject(new LineLinkData(toObject, fromObject));
                    toObject.AddLinkObject(new LineLinkData(fromObject, toObject));
                    break;
                default:
                    var fromForceLinkData = new FixedLinkDirectionLinkData(linkType, toObject, -linkDirection);
                    fromObject.AddLinkObject(fromForceLinkData);

                    var toForceLinkData = new FixedLinkDirectionLinkData(linkType, fromObject, linkDirection);
                    toObject.AddLinkObject(toForceLinkData);
                    break;
            }
        }

        /// <summary>
        /// A parent-child hook is undone through RemoveFromParent, in whichever direction it
        /// exists; otherwise the link entries are removed from both objects.
        /// </summary>
        public void RemoveLink(MechanicObject linkObject1, MechanicObject linkObject2)
        {
            if (linkObject1 == null || linkObject2 == null)
            {
                return;
            }

            if (linkObject1.GetParent() == linkObject2)
            {
                linkObject1.RemoveFromParent();
                return;
            }
            else if (linkObject2.GetParent() == linkObject1)
            {
                linkObject2.RemoveFromParent();
                return;
            }

            var data1 = linkObject1.GetLinkData(linkObject2);
            linkObject1.RemoveLink(linkObject2);

            linkObject2.RemoveLink(linkObject1);
        }

        /// <summary>
        /// Public entry point: null is ignored, and any other object has its whole linked cluster
        /// analysed, which also fills the per-step sets.
        /// </summary>
        public void AnalysisForce(MechanicObject forceObject)
        {
            if (forceObject == null)
            {
                return;
            }

            AnalysisAllLinkObject(forceObject);
        }

        /// <summary>
        /// Returns null when the guid is not registered.
        /// </summary>
        public MechanicObject GetObject(string guid)
        {
            if (!_dictForceObject.ContainsKey(guid))
            {
                return null;
            }

            return _dictForceObject[guid];
        }

        /// <summary>
        /// Linear scan in which the first object, in dictionary order, whose IsContains accepts the
        /// GameObject wins; returns null when there is no match.
        /// </summary>
        internal MechanicObject GetObject(GameObject unityObject)
        {
            if (unityObject == null)
            {
                return null;
            }

            foreach (var forceObject in _dictForceObject.Values)
            {
                if (forceObject.IsContains(unityObject))
                {
                    return forceObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches only when the object's UnityObject is that exact reference, unlike the
        /// IsContains match above.
        /// </summary>
        internal MechanicObject GetObject(GameObject unityObject, bool isChild)
        {
            if (unityObject == null)
            {
                return null;
            }

            foreach (var forceObject in _dictForceObject.Values)
            {
                if (forceObject.UnityObject == unityObject)
                {
                    return forceObject;
                }
            }

            return null;
        }

        /// <summary>
        /// (A,B) and (B,A) count as the same collision. It returns false when the pair is already
        /// queued, which keeps the normal that was stored first.
        /// </summary>
        internal bool AddCollision(MechanicObject obj1, MechanicObject obj2, Vector3 collisionNormal)
        {
            foreach (MechanicCollision data in _listCollisionData)
            {
                if ((data.obj1 == obj1 && data.obj2 == obj2) || (data.obj1 == obj2 && data.obj2 == obj1))
                {
                    return false;
                }
            }

            MechanicCollision collisionData = new MechanicCollision();
            collisionData.obj1 = obj1;
            collisionData.obj2 = obj2;
            collisionData.collisionNormal = collisionNormal;
            _listCollisionData.Add(collisionData);

            return true;
        }

        /// <summary>
        /// Analyses the cluster reachable through links. A single disabled member marks the whole
        /// cluster as disabled, and the forces are recomputed only when at least one member is
        /// dirty.
        /// </summary>
        internal void AnalysisAllLinkObject(MechanicObject linkinObject)
        {
            List<MechanicObject> allLinkObjectList = GetAllLinkObject(linkinObject);
            if (allLinkObjectList.Count == 0)
            {
                return;
            }

            bool isDirty = false;
            bool isEnable = true;
            foreach (MechanicObject obj in allLinkObjectList)
            {
                _setUpdateObject.Add(obj);
                if (obj.IsDirty())
                {
                    isDirty = true;
                }

                if (!obj.IsEnable())
                {
                    isEnable = false;
                }
            }

            if (!isEnable)
            {
                foreach (MechanicObject obj in allLinkObjectList)
                {
                    _setDisableObject.Add(obj);
                }

                return;
            }

            if (!isDirty)
            {
                return;
            }

            // Ordering: pulleys first, then leverages last, then static objects before moving
            // ones, then fewer links first. For example, with counts 3 and 1 the comparer returns
            // 1, so the object with 1 link comes first. Ties return 0, and List.Sort gives no
            // stable order for them.
            allLinkObjectList.Sort(delegate (MechanicObject objA, MechanicObject objB)
            {
                if (objA == objB)
                {
                    return 0;
                }

                // Each rule decides only when exactly one of the two objects matches it.
                bool pulleyA = objA.GetComponent<PulleyBase>() != null;
                bool pulleyB = objB.GetComponent<PulleyBase>() != null;
                if (pulleyA != pulleyB)
                {
                    return pulleyA ? -1 : 1;
                }

                bool leverageA = objA.GetComponent<Leverage>() != null;
                bool leverageB = objB.GetComponent<Leverage>() != null;
                if (leverageA != leverageB)
                {
                    return leverageA ? 1 : -1;
                }

                bool staticA = objA.IsStatic();
                bool staticB = objB.IsStatic();
                if (staticA != staticB)
                {
                    return staticA ? -1 : 1;
                }

                int countA = objA.GetLinkObjectCount();
                int countB = objB.GetLinkObjectCount();
                if (countA > countB)
                {
                    return 1;
                } else if (countA == countB)
                {
                    return 0;
                }

                return -1;
            });

            // Every member has its link force reset and SetDirty called before any force is
            // calculated, so no stale link force enters the new sums.
            foreach (MechanicObject obj in allLinkObjectList)
            {
                obj.ResetLinkForce();
                obj.SetDirty();
            }

            // Builds the chain of objects joined by Contact links, depth-first, starting from the
            // first object after sorting.
            AllOrderLinkObject.Clear();
            AllOrderLinkObject.Add(allLinkObjectList[0]);
            GetAllOrderLinkObject(allLinkObjectList[0].GetLinkData());

            MechanicObject OuterObject = null;
            int OuterForceCount = GetOuterForceCount(ref OuterObject);

            // The multi-body friction path runs only for chains of more than three contact-linked
            // objects with exactly one outer force, for example four blocks in contact pushed by
            // one applied force; every other cluster uses the plain per-object calculation.
            if (AllOrderLinkObject.Count > 3 && OuterForceCount == 1)
            {
                foreach (MechanicObject obj in allLinkObjectList)
                {
                    obj.GetForceAnalysis().CalculateFinalForceExceptFriction();
                }

                Vector3 PreviousOuterForce = Vector3.zero;
                // Picks the last object in contact order whose final force has a nonzero x
                // component, since projecting onto Vector3.right is nonzero only then. This
                // overrides the index set by GetOuterForceCount; if no such object exists, that
                // index is kept and the force stays zero.
                for (int i = 0; i < AllOrderLinkObject.Count; i++)
                {
                    Vector3 currentObjectForce = AllOrderLinkObject[i].GetForceAnalysis().GetFinalForce();
                    if (Vector3.Project(currentObjectForce, Vector3.right) != Vector3.zero)
                    {
                        OuterForceObjectIndex = i;
                        PreviousOuterForce = currentObjectForce;
                    }
                }

                MultiForceFriction multiforcefriction = new MultiForceFriction(allLinkObjectList, AllOrderLinkObject, PreviousOuterForce, OuterForceObjectIndex, OuterObject);
                multiforcefriction.GetForceFriction();
            }
            else
            {
                foreach (MechanicObject obj in allLinkObjectList)
                {
                    obj.GetForceAnalysis().CalculateFinalForce();
                }
            }
        }

        /// <summary>
        /// Recursive depth-first walk that follows only Contact links; the Contains check stops it
        /// from revisiting objects in a cycle.
        /// </summary>
        private void GetAllOrderLinkObject(ICollection<LinkData> linkDataList)
        {
            foreach (LinkData linkdata in linkDataList)
            {
                if (!AllOrderLinkObject.Contains(linkdata.linkObject) && linkdata.linkType == LinkType.Contact)
                {
                    AllOrderLinkObject.Add(linkdata.linkObject);
                    ICollection<LinkData> templiknklist = linkdata.linkObject.GetLinkData();
                    GetAllOrderLinkObject(templiknklist);
                }
            }
        }

        /// <summary>
        /// Each member with a nonzero ApplyForce counts once. A non-contact link also counts,
        /// unless the same index was just recorded, except at index 0 where it always counts.
        /// Trace: index 2 with an applied force and a Line link gives a count of 1, while index 0
        /// with both gives 2. The target of the last non-contact link seen is written to
        /// outerobject.
        /// </summary>
        private int GetOuterForceCount(ref MechanicObject outerobject)
        {
            int OuterForceCount = 0;
            for (int i = 0; i < AllOrderLinkObject.Count; i++)
            {
                ApplyForce cur = AllOrderLinkObject[i].GetForce<ApplyForce>();
                if (cur != null)
                {
                    if (cur.GetForce().magnitude != 0)
                    {
                        OuterForceObjectIndex = i;
                        OuterForceCount++;
                    }

                }
                foreach (LinkData y in AllOrderLinkObject[i].GetLinkData())
                {
                    if (y.linkType != LinkType.Contact)
                    {
                        outerobject = y.linkObject;
                        if (OuterForceObjectIndex != i || i == 0)
                        {
                            OuterForceCount++;
                        }
                        OuterForceObjectIndex = i;
                    }
                }
            }

            return OuterForceCount;
        }

        /// <summary>
        /// Breadth-first walk by levels in which the result starts with the input object. Each
        /// level adds its unseen objects, and the next frontier holds only neighbours not yet in
        /// the result, so the loop ends once no new objects appear.
        /// </summary>
        private List<MechanicObject> GetAllLinkObject(MechanicObject linkinObject)
        {
            List<MechanicObject> resultLinkObjects = new List<MechanicObject>();
            resultLinkObjects.Add(linkinObject);
            ICollection<MechanicObject> temp = linkinObject.GetLinkObjects();

            if (temp.Count > 0)
            {
                List<MechanicObject> tempLinkObject_01 = new List<MechanicObject>();
                tempLinkObject_01.AddRange(temp);

                while (tempLinkObject_01.Count > 0)
                {
                    List<MechanicObject> tempLinkObject_02 = new List<MechanicObject>();

                    foreach (MechanicObject m in tempLinkObject_01)
                    {
                        if (!resultLinkObjects.Contains(m))
                        {
                            resultLinkObjects.Add(m);
                        }
                    }

                    foreach (MechanicObject m in tempLinkObject_01)
                    {
                        foreach (MechanicObject m2 in m.GetLinkObjects())
                        {
                            if (!resultLinkObjects.Contains(m2))
                            {
                                tempLinkObject_02.Add(m2);
                            }
                        }
                    }

                    tempLinkObject_01 = tempLinkObject_02;
                }
            }

            return resultLinkObjects;
        }

        /// <summary>
        /// Index into AllOrderLinkObject of the outer-force object, written by GetOuterForceCount
        /// and the x-force scan and passed to MultiForceFriction; it is not reset between analyses.
        /// </summary>
        int OuterForceObjectIndex;
        /// <summary>
        /// Contact-ordered chain of the cluster being analysed, cleared and rebuilt for each
        /// analysis.
        /// </summary>
        List<MechanicObject> AllOrderLinkObject = new List<MechanicObject>();
    }
}
