/*
 * Holds one SlotStore per slot in a SlotDefintion, keyed by slot name, and links each slot to the
 * bone of the same name, found by walking the bone hierarchy. It also keeps a list of material
 * controllers, one added per part through AddPartMaterial. AddSlotItem only works after a material
 * for the item's part has been registered. It replaces any earlier item in the slot, parents the
 * new item under a fresh handle on the bone, adds mesh colliders, gives every renderer the part's
 * shared material, builds a SlotItemAdjust and raises onAddSlotItem. The colliders, together with
 * the SlotItemIdenifier component, let RayItem turn a physics hit back into its SlotStore.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AnimalEditor.Common;

namespace AnimalEditor.Avatar.Slot
{
    public class SlotController
    {
        /// <summary>
        /// Each store is created in the constructor with only defintion set, and bone is added when
        /// a bone of that name exists. The remaining members are filled by AddSlotItem, where
        /// ownerCategory receives the part name.
        /// </summary>
        [System.Serializable]
        public class SlotStore
        {
            public string ownerCategory { get; internal set; }
            public SlotDefintionItem defintion { get; internal set; }
            public Transform bone { get; internal set; }
            public GameObject slotItemHandel { get; internal set; }
            public GameObject slotItem { get; internal set; }
            public SlotItemAdjust adjust { get; internal set; }
            public IMaterialController materialController { get; internal set; }
        }

        [System.Serializable]
        class MaterialInfo
        {
            public string part;
            public IMaterialController materialController;
        }

        /// <summary>
        /// Each read builds a new array sorted by slot name, so changing the returned collection
        /// does not affect the controller.
        /// </summary>
        public System.Collections.Generic.ICollection<SlotStore> slots
        {
            get { return _slotStores.Values.OrderBy(ss => ss.defintion.Name).ToArray(); }
        }
        public System.Collections.Generic.ICollection<SlotItemAdjust> adjusts
        { 
            get { return _slotStores.Values.OrderBy(ss=>ss.defintion.Name).Select(ss=>ss.adjust).ToArray(); }
        }
        public System.Collections.Generic.ICollection<IMaterialController> materialControllers
        {
            // Returned in registration order, unsorted, and a part registered twice appears twice.
            get { return _materialInfos.Select(info => info.materialController).ToArray(); }
        }

        Dictionary<string, SlotStore> _slotStores = new Dictionary<string, SlotStore>();

        /// <summary>
        /// Several entries may share a part, because AddSlotItem uses the first match and
        /// RemovePartMaterial removes them all.
        /// </summary>
        [SerializeField]
        private List<MaterialInfo> _materialInfos = new List<MaterialInfo>();

        public event System.Action<SlotStore> onAddSlotItem;
        public event System.Action<IMaterialController, IMaterialController> onChangedMaterialController;

        private SlotDefintion _slotDefintion;

        private Dictionary<string, Transform> _boneToTransform;

        IAssetManager _loader;

        public SlotController(Transform boneRoot, SlotDefintion slotDefintion, IAssetManager loader)
        {
            _slotDefintion = slotDefintion;
            _loader = loader;

            // ToDictionary throws if two definitions share a Name, so slot names must be unique.
            _slotStores = slotDefintion.Defintions.ToDictionary(def => def.Name, def => new SlotStore{ defintion = def });

            _boneToTransform = new Dictionary<string, Transform>();
            // Bones are gathered first because SetSlotBones resolves slots against this map.
            GetBoneList(boneRoot, _boneToTransform);

            SetSlotBones(_slotStores.Values, _boneToTransform);
        }

        // 向应用了当前角色的所有插槽部件的某个部位上添加材质属性
        public void AddPartMaterial(string part, AnimalSkinMaterial materialItem)
        {
            MaterialInfo info = new MaterialInfo { part = part, materialController = new MaterialController(materialItem, _loader) };
            // Every new controller is applied once at once, with no callbacks, before it is
            // stored.
            info.materialController.Apply(null, null);
            _materialInfos.Add(info);
        }

        public void RemovePartMaterial(string part)
        {
            // Stores that already took this controller in AddSlotItem keep their reference; only
            // later AddSlotItem calls for the part start to throw.
            _materialInfos.RemoveAll(mi => mi.part == part);
        }

        /// <summary>
        /// Walks depth-first and includes boneParent itself. When two transforms share a name, a
        /// warning is logged and the one visited later replaces the earlier one in the map.
        /// </summary>
        private void GetBoneList(Transform boneParent, Dictionary<string, Transform> boneToTransform)
        {
            if(boneToTransform.ContainsKey(boneParent.name))
            {
                Debug.LogWarning(string.Format("duplicated bone name '{0}'", boneParent.name));
            }

            boneToTransform[boneParent.name] = boneParent;

            foreach (Transform child in boneParent)
            {
                GetBoneList(child, boneToTransform);
            }
        }

        private void SetSlotBones(IEnumerable<SlotStore> stores, Dictionary<string, Transform> boneToTransform)
        {
            foreach(var store in stores)
            {
                // Slots whose bone name is not found keep bone as null, which AddSlotItem only
                // warns about.
                if(boneToTransform.ContainsKey(store.defintion.Bone))
                {
                    store.bone = boneToTransform[store.defintion.Bone];
                }
            }
        }

        /// <summary>
        /// Takes the given SlotDefintionItem; the slot is looked up by its Name, and the item is
        /// placed in the stored slot of that name.
        /// </summary>
        public void AddSlotItem(SlotDefintionItem defintion, GameObject slotItem, SlotPartSetting partSetting, SlotAdjustSetting adjustSetting, System.Action<AsyncResult> matApplyCallback = null)
        {
            var slotTargetName = defintion.Name;
            if (!_slotStores.ContainsKey(slotTargetName))
            {
                throw new System.ArgumentOutOfRangeException(string.Format("slot {0} doesn't exist", slotTargetName));
            }

            // Both checks throw before anything in the scene changes.
            if(!_materialInfos.Exists(mi=>mi.part == partSetting.Name))
            {
                throw new System.ArgumentOutOfRangeException(string.Format("material of ({0}) doesn't exist", partSetting.Name));
            }

            var store = _slotStores[slotTargetName];
            // Destroying the old handle also removes the previous item parented under it; Unity
            // defers the destruction to the end of the frame.
            if(store.slotItemHandel)
            {
                GameObject.Destroy(store.slotItemHandel);
            }

            var handle = new GameObject(string.Format("[Handle of {0}]", slotItem.name));
            if (store.bone == null)
            {
                Debug.LogWarning(string.Format("Bone {0} of Slot {1} cannot be found.", defintion.Bone, defintion.Name));
            }
            // With a null bone, SetParent(null) leaves the handle at the scene root instead of
            // failing.
            handle.transform.SetParent(store.bone);
            handle.transform.localPosition = Vector3.zero;
            handle.transform.localEulerAngles = Vector3.zero;
            handle.transform.localScale = Vector3.one;

            // The item sits at the handle's origin with identity rotation and unit scale, so any
            // offset SlotItemAdjust applies starts from the bone pose.
            slotItem.transform.SetParent(handle.transform);
            slotItem.transform.localPosition = Vector3.zero;
            slotItem.transform.localEulerAngles = Vector3.zero;
            slotItem.transform.localScale = Vector3.one;


            store.slotItemHandel = handle;
            store.slotItem = slotItem;

            // The identifier points back to this store, so RayItem can resolve hits on the item's
            // colliders.
            var id = slotItem.AddComponent<SlotItemIdenifier>();
            id.store = store;


            // This First cannot fail, because the Exists check above already found a match.
            var matInfo = _materialInfos.First(mi => mi.part == partSetting.Name);

            var mat = matInfo.materialController.Material;
            mat.name = "test";

            var renderers = slotItem.GetComponentsInChildren<Renderer>();
            foreach(var renderer in renderers)
            {
                if(renderer is MeshRenderer)
                {
                    renderer.gameObject.AddComponent<MeshCollider>().sharedMesh = renderer.GetComponent<MeshFilter>().mesh;
                    // Replacing the whole material array leaves each renderer with the part's
                    // single shared material, whatever materials it had before.
                    renderer.sharedMaterials = new Material[] { mat };
                }
                else if (renderer is SkinnedMeshRenderer)
                {
                    var skinedMeshRenderer = renderer as SkinnedMeshRenderer;
                    // Skinned meshes get their collider on the root bone when it lies under the
                    // item, so GetComponentInParent finds the identifier; otherwise on the renderer.
                    var rootBone = skinedMeshRenderer.rootBone;
                    var colliderHost = (rootBone != null && rootBone.IsChildOf(slotItem.transform)) ? rootBone.gameObject : renderer.gameObject;
                    colliderHost.AddComponent<MeshCollider>().sharedMesh = skinedMeshRenderer.sharedMesh;
                    renderer.sharedMaterials = new Material[] { mat };
                }
            }
            

            // Items in the same part share one controller and therefore one material instance.
            store.materialController = matInfo.materialController;
            store.adjust = new SlotItemAdjust(defintion, slotItem.transform, store.slotItemHandel.transform, adjustSetting, store.materialController);
            // Applied only after the renderers are bound to the material; matApplyCallback is
            // passed through to the controller.
            store.materialController.Apply(matApplyCallback, null);
            // The part name becomes the store's category for GetStoresByCategory.
            store.ownerCategory = partSetting.Name;

            onAddSlotItem?.Invoke(store);
        }

        public void AddSlotItem(string slot, GameObject slotItem, SlotPartSetting partSetting, SlotAdjustSetting adjustSetting, System.Action<AsyncResult> matApplyCallback = null)
        {
            // Resolves the slot name to its definition. An unknown name passes a null definition
            // on.
            AddSlotItem(_slotDefintion.Defintions.FirstOrDefault(def => def.Name == slot), slotItem, partSetting, adjustSetting, matApplyCallback);
        }

        public SlotItemAdjust GetAdjust(string slot)
        {
            SlotStore store;
            _slotStores.TryGetValue(slot, out store);
            // Null both for an unknown slot and for a slot that has no item yet.
            return store?.adjust;
        }
        public  SlotStore GetStore(string slot)
        {
            SlotStore store;
            _slotStores.TryGetValue(slot, out store);
            return store;
        }
        public Transform GetBone(string slot)
        {
            var store = GetStore(slot);
            return store==null?null: store.bone;
        }

        public IEnumerable<SlotStore> GetStoresByCategory(string category, bool includeUnused = false)
        {
            // ownerCategory is set only in AddSlotItem. Without includeUnused, this therefore
            // leaves out stores whose item has since been destroyed, which Unity's null comparison
            // treats as null.
            return _slotStores.Values.Where(store => store.ownerCategory == category && (includeUnused || store.slotItem != null));
        }

        /// <summary>
        /// Shared by every controller. Hits beyond 100 are dropped, and RaycastNonAlloc does not
        /// sort results by distance.
        /// </summary>
        static RaycastHit[] _raycastHitsCache = new RaycastHit[100];
        public SlotStore RayItem(Ray ray)
        {
            var count = Physics.RaycastNonAlloc(ray, _raycastHitsCache);
            if (count>0)
            {
                for(int i=0;i < count;i++)
                {
                    var hit = _raycastHitsCache[i];
                    // Searching up the parents means a collider on a child mesh, or on a skinned
                    // root bone under the item, still finds the identifier.
                    var id = hit.collider.GetComponentInParent<SlotItemIdenifier>();
                    if (id)
                    {
                        return id.store;
                    }
                }
            }
            return null;
        }

        public bool hasSlotItems{ get {
                // Returns false when no slots are defined; otherwise returns true only if every
                // slot holds an item.
                if(_slotStores.Values.Count>0)
                return _slotStores.Values.All(store => store.slotItem != null);
            return false;
            } }

    }
}
