/*
 * Holds the post-processing products of one camera and drives them through Unity's render and
 * update callbacks. Load builds one product from a saved config and resolves each filter name
 * through a registry filled by AddComponentDic. The Add overloads build single components and
 * attach them to the editor product. Rendering and updating walk the products from the newest to
 * the oldest, and products are found, enabled and removed by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace PostProcessing.Common
{
    public class PostProcessingFilterController : PostProcessingBase
    {
        private Camera _camera;
        public Camera Camera
        {
            get { return _camera; }
        }
        private bool _isAnimator;
        public bool IsAnimator
        {
            set { _isAnimator = value; }
            get { return _isAnimator; }
        }
        /// <summary>
        /// Products in insertion order; RenderImage, Update and the name lookups scan from the end,
        /// so a later product is found first.
        /// </summary>
        private List<PostProcessingProduct> _productLst = new List<PostProcessingProduct>();
        /// <summary>
        /// Filter name to component type. Load can only resolve names registered here beforehand.
        /// </summary>
        private Dictionary<string, Type> _componentTypeDic = new Dictionary<string, Type>();

        public PostProcessingFilterController(Camera camera)
        {
            _camera = camera;
        }

        /// <summary>
        /// Disables every product before dropping them, so each component gets OnDisable before the
        /// list is emptied.
        /// </summary>
        public override void Clear()
        {
            Disable();
            _productLst.Clear();
        }

        public void Disable()
        {
            foreach (var filterPlayLstEff in _productLst)
            {
                filterPlayLstEff.OnDisable();
            }
        }

        public override void RenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            // Products are applied newest first; each enabled product runs its own component chain
            // on the same source and destination textures.
            for (int i = _productLst.Count - 1; i > -1; i--)
            {
                if (_productLst[i].IsEnable)
                {
                    _productLst[i].OnRenderImage(sourceTexture, destTexture, _camera);
                }
            }
        }

        public override void Update()
        {
            for (int i = _productLst.Count - 1; i > -1; i--)
            {
                // IsAnimator is recomputed on each read from the product's components, so a
                // product runs only while at least one component animates.
                if (_productLst[i] != null && _productLst[i].IsAnimator)
                {
                    _productLst[i].Run();
                }
            }
        }

        public void Add(Type componentType, IAssetLoader assetLoader)
        {
            var postProcessingComponent = PostProcessingComponent.Create(componentType, assetLoader);
            // Init reports asynchronously; the result is only logged, and the component is
            // attached below without waiting for it.
            postProcessingComponent.Init((result) =>
            {
                Debug.Log(result ? "加载成功" : "加载失败");
            });
            AddProductEff(postProcessingComponent);
        }

        public void Add(Type componentType, PostProcessingFilterData postProcessingFilterData, IAssetLoader assetLoader)
        {
            var postProcessingComponent = PostProcessingComponent.Create(componentType, assetLoader);
            // The saved data is applied before Init starts.
            postProcessingComponent.Deserialize(postProcessingFilterData);
            postProcessingComponent.Init((result) =>
            {
                Debug.Log(result ? "加载成功" : "加载失败");
            });
            AddProductEff(postProcessingComponent);
        }

        public void Load(PostProcessingConfig postProcCfg, IAssetLoader assetLoader, Action<AsyncResult> completeCb)
        {
            var asyncSequence = new AsyncSequence(completeCb);
            var tmpProduct = new PostProcessingProduct(postProcCfg);
            // Config entries are read from last to first, so the component list is in reverse
            // config order: [A, B, C] becomes [C, B, A], and ProductConfig reverses it back.
            for (int i = postProcCfg.PostProcessingFilterDatas.Count - 1; i >= 0; i--)
            {
                var tmpData = postProcCfg.PostProcessingFilterDatas[i];
                Debug.Log(GetComponentType(tmpData.FilterName));

                var tmpPostProcessingComponent = PostProcessingComponent.Create(GetComponentType(tmpData.FilterName), assetLoader);
                tmpProduct.AddProductComponent(tmpPostProcessingComponent);
                tmpProduct.name = postProcCfg.Name;
                tmpPostProcessingComponent.Deserialize(tmpData);
                // Each component's Init is queued as a step that reports Success or a failure
                // message to the sequence, which in turn reports to completeCb.
                asyncSequence.Add(cb =>
                {
                    tmpPostProcessingComponent.Init((result) =>
                    {
                        if (result)
                        {
                            Debug.Log("加载成功:" + tmpData.FilterName);
                            cb(AsyncResult.Success);
                        }
                        else
                        {
                            Debug.Log("加载失败：" + result.ErrorMsg);
                            cb(AsyncResult.GetFailed("加载失败：" + result.ErrorMsg));
                        }
                    });
                });
            }

            // The product joins the list right after the sequence starts, so it is rendered, where
            // its components are enabled and ready, before every component has loaded.
            asyncSequence.Do();
            _productLst.Add(tmpProduct);
        }

        public void RemoveProduct(string guid)
        {
            for (int i = _productLst.Count - 1; i > -1; i--)
            {
                // Matches on product name; only the newest product with that name is removed.
                if (string.Equals(_productLst[i].name, guid))
                {
                    _productLst.RemoveAt(i);
                    return;
                }
            }
        }
        public void EnableProduct(string guid, bool isEnable)
        {
            for (int i = _productLst.Count - 1; i > -1; i--)
            {
                var filterProduct = _productLst[i];
                if (string.Equals(filterProduct.name, guid))
                {
                    // The IsEnable setter pushes the flag to each of the product's components.
                    filterProduct.IsEnable = isEnable;
                    return;
                }
            }
        }

        /// <summary>
        /// Flattens every product's component data into one list, products in insertion order and
        /// each product's components from last to first.
        /// </summary>
        public List<PostProcessingFilterData> ProductConfig()
        {
            var lst = new List<PostProcessingFilterData>();
            for (int i = 0; i < _productLst.Count; i++)
            {
                PostProcessingProduct curProduct = _productLst[i];
                for (int j = curProduct.PostProcessingComponentLst.Count - 1; j > -1; j--)
                {
                    lst.Add(curProduct.PostProcessingComponentLst[j].Serialize());
                }
            }
            return lst;
        }

        public void OnEnable()
        {
            foreach (var filterProduct in _productLst)
            {
                filterProduct.OnEnable();
            }
        }

        public void OnDisable()
        {
            foreach (var filterProduct in _productLst)
            {
                filterProduct.OnDisable();
            }
        }

        public void OnPreCull()
        {
            foreach (var filterProduct in _productLst)
            {
                filterProduct.OnPreCull();
            }
        }

        public void OnPreRender()
        {
            foreach (var filterProduct in _productLst)
            {
                filterProduct.OnPreRender();
            }
        }

        public void OnPostRender()
        {
            foreach (var filterProduct in _productLst)
            {
                filterProduct.OnPostRender();
            }
        }

        public void AddComponentDic(string filterName, Type component)
        {
            // The first type registered for a name stays; later registrations for it are ignored.
            if (_componentTypeDic.ContainsKey(filterName))
            {
                return;
            }
            _componentTypeDic.Add(filterName, component);
        }
        public List<PostProcessingProduct> GetProduct()
        {
            return _productLst;
        }

        private Type GetComponentType(string filterName)
        {
            // Unknown names give null, which Load passes on to PostProcessingComponent.Create.
            if (_componentTypeDic.ContainsKey(filterName))
            {
                return _componentTypeDic[filterName];
            }
            return null;
        }

        /// <summary>
        /// Attaches the component to every product flagged IsEditor. If there is none, a new editor
        /// product is made around it; that product loops with a total time of zero, so its
        /// components always get progress 0.
        /// </summary>
        private void AddProductEff(PostProcessingComponent component)
        {
            bool isHave = false;
            for (int i = _productLst.Count - 1; i > -1; i--)
            {
                if (_productLst[i].IsEditor)
                {
                    isHave = true;
                    _productLst[i].AddProductComponent(component);
                }
            }

            if (isHave == false)
            {
                var tmpProuct = new PostProcessingProduct(component);
                tmpProuct.IsEditor = true;
                _productLst.Add(tmpProuct);
            }
        }
    }
}
