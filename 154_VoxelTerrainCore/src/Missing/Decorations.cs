/*
 * Keeps the terrain's placed decorations in one registry keyed by id. Each decoration is
 * instantiated from its template, or made as an empty object, under the parent transform. Every
 * lookup by guid, object, child transform or bounds scans that registry. Combinations are recorded
 * twice, as member lists per group id in _combinations and as each object's CombateId, and
 * AddCombateDecorationByIdex and CancelCombate keep the two in step. Loading goes through
 * StartLoadDecoration, which adds each saved placement, restores its group and pushes the group
 * counter past every saved group id. The used-kinds list is separate and does not change when
 * decorations are added or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelTerrainCore
{
    /// <summary>A placed decoration: its id, template guid, placement and scene object.</summary>
    public class DecorationObject
    {
        /// <summary>
        /// Key in the manager's registry; it comes from a running counter, or is replaced by a
        /// saved id on load.
        /// </summary>
        public int ID;
        public string Guid;
        /// <summary>
        /// DecorationPlaceInfo is a struct (GetPlaceInfobyObject wraps it in a Nullable), so writes
        /// to its members through this field change the stored placement in place, and readers get
        /// copies.
        /// </summary>
        public DecorationPlaceInfo PlaceInfo;
        public GameObject Object;
        public bool IsMainMaterialDecoration;
        /// <summary>The combination group the decoration belongs to, -1 for none.</summary>
        public int CombateId = -1;
    }

    /// <summary>
    /// The terrain's decorations: made from their templates (DecorationTemplateMgr) under the decoration parent,
    /// found by id, guid or object, grouped into combinations, and the list of decoration kinds in use.
    /// </summary>
    internal class DecorationObjectMgr
    {
        private readonly Transform _parent;
        private readonly Transform _temp;
        /// <summary>
        /// Owns every decoration; removing an entry also destroys its scene object.
        /// </summary>
        private readonly Dictionary<int, DecorationObject> _byId = new Dictionary<int, DecorationObject>();
        /// <summary>
        /// Maps a group id to its members; each member's CombateId holds the same group id.
        /// </summary>
        private readonly Dictionary<int, List<DecorationObject>> _combinations = new Dictionary<int, List<DecorationObject>>();
        private readonly List<DecInfo> _used = new List<DecInfo>();
        /// <summary>
        /// Next fresh decoration id, starting at 1; restoring a saved id pushes it past that id, so
        /// later fresh ids stay above every restored one.
        /// </summary>
        private int _nextId = 1;
        /// <summary>
        /// Next fresh combination id, raised past any group id restored through
        /// AddCombateDecorationByIdex.
        /// </summary>
        private int _nextCombination = 1;
        private bool _forceCombine;

        public int _ViewLength = 128;
        public bool _IsShowAllDecorations = true;
        public Vector3 _terrainSize;
        public Vector3 _origin;

        public DecorationObjectMgr(Transform parent, Transform temp) { _parent = parent; _temp = temp; }

        public void Init(Vector3 terrainSize, Vector3 origin) { _terrainSize = terrainSize; _origin = origin; }
        /// <summary>
        /// Treats the terrain as square, so 512 becomes (512, 0, 512) with y left at zero.
        /// </summary>
        public void Init(float terrainSize, Vector3 origin) { Init(new Vector3(terrainSize, 0, terrainSize), origin); }

        public void _Update(bool force = false) { }
        public void ForceUpdateView() { }
        public void OnEnableViewLength() { _IsShowAllDecorations = false; }
        public void OnDisableViewLength() { _IsShowAllDecorations = true; }
        public void SetForceCombineDecorations(bool force) { _forceCombine = force; }

        /// <summary>
        /// True when any kind in the used list is marked local; an empty list gives false.
        /// </summary>
        public bool HasUseLocalDecoration { get { return _used.Any(u => u.isLocal); } }

        /// <summary>
        /// Adds the decoration under a fresh id, then moves it to id when id is positive and not
        /// yet taken. For example, fresh id 5 with id 40 leaves it under 40 and the next fresh id
        /// at least 41; with id 0, or an id already in use, it stays under 5.
        /// </summary>
        public DecorationObject AddDecoration(DecorationPlaceInfo placeInfo, string guid, int id)
        {
            var obj = AddDecoration(placeInfo, guid, false, true);
            if (obj != null && id > 0 && !_byId.ContainsKey(id))
            {
                _byId.Remove(obj.ID);
                obj.ID = id;
                _byId[id] = obj;
                _nextId = Math.Max(_nextId, id + 1);
            }
            return obj;
        }

        /// <summary>A decoration from the template of guid at placeInfo; an empty object stands in while the template is not loaded.</summary>
        public DecorationObject AddDecoration(DecorationPlaceInfo placeInfo, string guid, bool isMainMaterial, bool show)
        {
            // With no template manager, or no template for guid, the object is a new empty
            // GameObject named after the guid, or "Decoration" when the guid is null.
            var template = DecorationTemplateMgr.GetInstance() == null ? null : DecorationTemplateMgr.GetInstance().GetTemplate(guid);
            var go = template != null ? (GameObject)UnityEngine.Object.Instantiate(template) : new GameObject(guid ?? "Decoration");
            // Parenting with worldPositionStays false and then setting world position and rotation
            // puts the object at its placement in world space, whatever the parent's transform.
            go.transform.SetParent(_parent, false);
            go.transform.position = placeInfo.Position;
            go.transform.rotation = placeInfo.Rotate;
            // A zero scale becomes (1, 1, 1); any other scale is used as stored.
            go.transform.localScale = placeInfo.Scale == Vector3.zero ? Vector3.one : placeInfo.Scale;
            go.SetActive(show && placeInfo.isActive || show);
            var obj = new DecorationObject { ID = _nextId++, Guid = guid, PlaceInfo = placeInfo, Object = go, IsMainMaterialDecoration = isMainMaterial };
            _byId[obj.ID] = obj;
            return obj;
        }

        public int GetDecorationCount() { return _byId.Count; }

        public DecorationObject[] GetInside(ref Bounds bounds)
        {
            // A lambda cannot capture a ref parameter, so the bounds are copied to a local first.
            var b = bounds;
            return _byId.Values.Where(o => b.Contains(o.PlaceInfo.Position)).ToArray();
        }

        public DecorationObject[] GetInsideXZ(ref Bounds bounds)
        {
            var b = bounds;
            // The edges count as inside and y is ignored, so a decoration at (10, 500, 10) is
            // inside bounds from (0, 0, 0) to (10, 1, 10).
            return _byId.Values.Where(o => o.PlaceInfo.Position.x >= b.min.x && o.PlaceInfo.Position.x <= b.max.x
                && o.PlaceInfo.Position.z >= b.min.z && o.PlaceInfo.Position.z <= b.max.z).ToArray();
        }

        public void RemoveDecoration(int id)
        {
            DecorationObject obj;
            if (!_byId.TryGetValue(id, out obj)) return;
            _byId.Remove(id);
            // Also drops the decoration from every combination list, so no group keeps a removed
            // decoration.
            foreach (var list in _combinations.Values) list.Remove(obj);
            // Unity destroys the object at the end of the frame; by then the entry is already gone
            // from the registry.
            if (obj.Object != null) UnityEngine.Object.Destroy(obj.Object);
        }

        public bool RemoveDecoration(GameObject gameObject)
        {
            // -1 means the object is not a registered decoration root, so nothing is removed and
            // the result is false.
            var id = GetIDbyObject(gameObject);
            if (id < 0) return false;
            RemoveDecoration(id);
            return true;
        }

        public DecorationObject GetDecoration(int id) { DecorationObject o; return _byId.TryGetValue(id, out o) ? o : null; }
        public List<GameObject> GetDecorationByGuid(string guid) { return _byId.Values.Where(o => o.Guid == guid).Select(o => o.Object).ToList(); }
        public GameObject GetDecorationObj(int id) { var o = GetDecoration(id); return o == null ? null : o.Object; }

        /// <summary>
        /// Linear scan of all decorations; a null object finds nothing.
        /// </summary>
        private DecorationObject Find(GameObject go) { return go == null ? null : _byId.Values.FirstOrDefault(o => o.Object == go); }
        public int GetIDbyObject(GameObject go) { var o = Find(go); return o == null ? -1 : o.ID; }
        public string GetGuidbyObject(GameObject go) { var o = Find(go); return o == null ? null : o.Guid; }
        public DecorationPlaceInfo? GetPlaceInfobyObject(GameObject go) { var o = Find(go); return o == null ? (DecorationPlaceInfo?)null : o.PlaceInfo; }

        public GameObject GetDecorationRootByChild(Transform child)
        {
            // Walks from child up through its parents and returns the nearest transform whose
            // object is a registered decoration, the child included, or null when there is none.
            // Each step scans the whole registry.
            for (var t = child; t != null; t = t.parent)
                if (Find(t.gameObject) != null) return t.gameObject;
            return null;
        }

        /// <summary>Takes the decoration's placement from its object's transform.</summary>
        public void UpdateDecorationInfoByid(int id, Transform transform)
        {
            // An unknown id is ignored. The world position and rotation and the local scale are
            // copied into the stored placement; the object itself is not moved.
            var o = GetDecoration(id);
            if (o == null) return;
            o.PlaceInfo.Position = transform.position;
            o.PlaceInfo.Rotate = transform.rotation;
            o.PlaceInfo.Scale = transform.localScale;
        }

        public void ModifyDecorationPositionById(int id, Vector3 pos) { ModifyDecorationPosition(GetDecoration(id), pos); }

        public void ModifyDecorationPosition(DecorationObject obj, Vector3 pos)
        {
            if (obj == null) return;
            // Moves both the stored placement and the scene object so they stay in step; a null
            // obj is ignored.
            obj.PlaceInfo.Position = pos;
            if (obj.Object != null) obj.Object.transform.position = pos;
        }

        /// <summary>The decorations in bounds, their objects moved to their placements; those not already in existing are added to it.
        /// Returns the ones removed for want of ground (the callers record them as deleted): none, as none is removed here.</summary>
        public List<DecorationObject> UpdateDecorationPos(Bounds bounds, ref List<DecorationObject> existing)
        {
            // Only decorations whose position lies in bounds are visited.
            return UpdateDecorationPos(GetInside(ref bounds).ToList(), ref existing);
        }

        public List<DecorationObject> UpdateDecorationPos(List<DecorationObject> objs, ref List<DecorationObject> existing)
        {
            // A null list is replaced by a new one, which the caller receives through ref.
            if (existing == null) existing = new List<DecorationObject>();
            foreach (var o in objs)
            {
                // Puts the scene object back at its stored position, undoing any move that was not
                // written into PlaceInfo.
                if (o.Object != null) o.Object.transform.position = o.PlaceInfo.Position;
                // Keeps existing free of duplicates, at the cost of a linear Contains per
                // decoration.
                if (!existing.Contains(o)) existing.Add(o);
            }
            return new List<DecorationObject>();
        }

        public void UpateAllDecorationPos()
        {
            // Resets every object to its stored position; rotation and scale are left as they are.
            foreach (var o in _byId.Values) if (o.Object != null) o.Object.transform.position = o.PlaceInfo.Position;
        }

        public Dictionary<string, List<DecorationObject>> GetAllDecoration()
        {
            // A null guid is grouped under the empty key because a dictionary key cannot be null.
            // A new dictionary is built on every call.
            return _byId.Values.GroupBy(o => o.Guid ?? "").ToDictionary(g => g.Key, g => g.ToList());
        }

        /// <summary>
        /// Rebuilt on every read, so a caller reading it in a loop builds it each time.
        /// </summary>
        public Dictionary<string, List<DecorationObject>> AllDecorationObject { get { return GetAllDecoration(); } }

        public Dictionary<string, List<GameObject>> GetAreaDecorations()
        {
            return _byId.Values.GroupBy(o => o.Guid ?? "").ToDictionary(g => g.Key, g => g.Select(o => o.Object).ToList());
        }

        /// <summary>
        /// The live dictionary, not a copy; changes made through it do not update the members'
        /// CombateId.
        /// </summary>
        public Dictionary<int, List<DecorationObject>> AllCombinateDecorationObject { get { return _combinations; } }
        /// <summary>
        /// The live list, so callers see later additions, removals and reordering.
        /// </summary>
        public List<DecInfo> AllUsedDecorationObject { get { return _used; } }

        public bool IsAllreadyInUsed(string guid) { return _used.Any(u => u.guid == guid); }

        public void AddUsedDecoration(string guid, string jsonGuid, string name, string type, bool isLocal, string logoPath)
        {
            // A guid already present leaves the list unchanged, including that entry's position.
            if (IsAllreadyInUsed(guid)) return;
            _used.Add(new DecInfo { guid = guid, jsonGuid = jsonGuid, name = name, type = type, isLocal = isLocal, logoPath = logoPath });
        }

        public void RemoveUsedDecorationByGuid(string guid) { _used.RemoveAll(u => u.guid == guid); }

        /// <summary>Moves the kind to the front of the used list; false when it is not in use.</summary>
        public bool StickUsedDecorationByGuid(string guid)
        {
            // For example, [A, B, C] with C gives [C, A, B].
            var info = _used.FirstOrDefault(u => u.guid == guid);
            if (info == null) return false;
            _used.Remove(info);
            _used.Insert(0, info);
            return true;
        }

        /// <summary>Places every decoration the file lists (template guid by index, placements per template).</summary>
        public void StartLoadDecoration(DecorationInfo info)
        {
            // templateInfoList[i] pairs with decorationGuidList[i]; entries past the length of the
            // shorter list are skipped.
            for (int i = 0; i < info.templateInfoList.Count && i < info.decorationGuidList.Count; i++)
            {
                var places = info.templateInfoList[i].decorationPlaceInfoList;
                if (places == null) continue;
                foreach (var p in places)
                {
                    p.OnDeserialized();
                    var obj = AddDecoration(new DecorationPlaceInfo(p), info.decorationGuidList[i], p.isMainMaterial, true);
                    // Only group ids above zero are restored; AddCombateDecorationByIdex then
                    // raises the group counter past them.
                    if (p.nCombateId > 0) AddCombateDecorationByIdex(obj, p.nCombateId);
                }
            }
        }

        public int AddCombateDecoration(List<GameObject> objs)
        {
            // A new group id is taken even when none of objs is a registered decoration; in that
            // case no group entry is made and the returned id names no group.
            int id = _nextCombination++;
            foreach (var go in objs) { var o = Find(go); if (o != null) AddCombateDecorationByIdex(o, id); }
            return id;
        }

        public List<DecorationObject> GetCombateDecorations(GameObject go, ref int index)
        {
            var o = Find(go);
            // Null for an unknown or ungrouped object, with index left unchanged; otherwise index
            // gets the group id and the live member list is returned.
            if (o == null || o.CombateId < 0) return null;
            index = o.CombateId;
            return _combinations[o.CombateId];
        }

        public void CancelCombate(int index)
        {
            List<DecorationObject> list;
            if (!_combinations.TryGetValue(index, out list)) return;
            // Members are reset to -1 before the group is removed, so no object keeps pointing at
            // a removed group.
            foreach (var o in list) o.CombateId = -1;
            _combinations.Remove(index);
        }

        public void AddCombateDecorationByIdex(DecorationObject obj, int index)
        {
            if (obj == null) return;
            List<DecorationObject> list;
            // The group is created on first use.
            if (!_combinations.TryGetValue(index, out list)) _combinations[index] = list = new List<DecorationObject>();
            if (!list.Contains(obj)) list.Add(obj);
            obj.CombateId = index;
            // Keeps fresh group ids above restored ones: index 7 makes the next new group at least
            // 8.
            _nextCombination = Math.Max(_nextCombination, index + 1);
        }

        public void Clear()
        {
            // The objects are destroyed at Unity's frame end, while the registry, groups and used
            // kinds are emptied at once and fresh decoration ids restart at 1.
            foreach (var o in _byId.Values) if (o.Object != null) UnityEngine.Object.Destroy(o.Object);
            _byId.Clear();
            _combinations.Clear();
            _used.Clear();
            _nextId = 1;
        }
    }
}
