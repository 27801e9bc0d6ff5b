/*
 * A named group of post-processing components played as one effect over a shared timeline. Run
 * advances RunTime by frame time and hands each component the progress RunTime /
 * AnimatorTotalTime, then loops or pauses at the end. OnRenderImage chains enabled, ready
 * components through the two render textures. Several flags are derived from the components on
 * every read. The name, loop, total time and animator setters also write through to the config the
 * product was built from. ToConfig rebuilds a config from the components, and GetPriview renders
 * the main camera to a JPG.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;

namespace PostProcessing.Common
{
    public class PostProcessingProduct
    {
        /// <summary>
        /// Null for products built from a single component; the write-through setters then only
        /// update the local fields.
        /// </summary>
        public PostProcessingConfig PostProcessConfig;
        string _name;

        public string name
        {
            set
            {
                _name = value;
                if (PostProcessConfig != null)
                {
                    PostProcessConfig.Name = value;
                }
            }

            get
            {
                return _name;
            }
        }

        string _tag;
        public string Tag
        {
            set { _tag = value; }
            get { return _tag; }
        }

        string _project;
        public string Project
        {
            set { _project = value; }
            get { return _project; }
        }

        public int ProjectIndex;

        string _type;
        public string Type
        {
            set { _type = value; }
            get { return _type; }
        }

        public int TypeIndex;
        string _style;
        public string Style
        {
            set { _style = value; }
            get { return _style; }
        }
        public int StyleIndex;

        string _quality;
        public string Quality
        {
            set { _quality = value; }
            get { return _quality; }
        }
        public int QualityIndex = 3;
        /// <summary>
        /// Comma-separated default, kept as one string.
        /// </summary>
        string _subject = "语文,数学,英语,物理,化学,天文,地理,生物,科学,历史,政治,思想品德,思想政治,通用,安全,自然,社会,美术,品德与生活,品德与社会,体育,技术";
        public string Subject
        {
            set { _subject = value; }
            get { return _subject; }
        }
        public int SubjectIndex;

        float _animatorTotalTime = 1.0f;
        public float AnimatorTotalTime
        {
            get { return _animatorTotalTime; }
            set
            {
                _animatorTotalTime = value;
                if (PostProcessConfig != null)
                {
                    PostProcessConfig.RunTotalTime = value;
                }
            }
        }
        private float _runTime;
        public float RunTime
        {
            get { return _runTime; }
            set { _runTime = value; }
        }
        private bool _isLoop;
        public bool IsLoop
        {
            get { return _isLoop; }
            set
            {
                _isLoop = value;
                if (PostProcessConfig != null)
                {
                    PostProcessConfig.IsLoop = value;
                }
            }
        }
        private bool _isPlay;
        /// <summary>
        /// Starts true, but the IsAnimator getter overwrites it on every read.
        /// </summary>
        private bool _isAnimator = true;
        private bool _isEditor;
        public bool IsEditor
        {
            get
            {
                return _isEditor;
            }
            set
            {
                _isEditor = value;
            }
        }
        public bool IsAnimator
        {
            set
            {
                _isAnimator = value;
                if (PostProcessConfig != null)
                {
                    PostProcessConfig.IsAnimator = value;
                }
            }
            get
            {
                // Recomputed from the components on each read: true when any component animates,
                // false for an empty list. The result is also written into the config, so a value
                // given to the setter lasts only until the next read.
                _isAnimator = false;
                foreach (var com in PostProcessingComponentLst)
                {
                    if (com.IsAnimator)
                    {
                        _isAnimator = true;
                    }
                }
                if (PostProcessConfig != null)
                {
                    PostProcessConfig.IsAnimator = _isAnimator;
                }
                return _isAnimator;
            }
        }

        public List<PostProcessingComponent> PostProcessingComponentLst;
        private bool _isEnable;
        private bool _isReady;
        public bool IsEnable
        {
            set
            {
                // Pushes the value to each non-null component, writing only where it differs.
                for (int i = 0; i < PostProcessingComponentLst.Count; i++)
                {
                    if (PostProcessingComponentLst[i] == null)
                    {
                        continue;
                    }
                    if (PostProcessingComponentLst[i].IsEnable != value)
                    {
                        PostProcessingComponentLst[i].IsEnable = value;
                    }
                }
                _isEnable = value;
            }

            get
            {
                if (PostProcessingComponentLst == null)
                {
                    Debug.Log("FilterProduct _postProcessingComponentLst is null!");
                    return false;
                }
                // True when at least one component is enabled; an empty list gives false.
                _isEnable = false;
                for (int i = 0; i < PostProcessingComponentLst.Count; i++)
                {
                    if (PostProcessingComponentLst[i].IsEnable == true)
                    {
                        _isEnable = true;
                        break;
                    }
                }
                return _isEnable;
            }
        }

        public bool IsReady
        {
            get
            {
                if (PostProcessingComponentLst == null)
                {
                    Debug.Log("FilterProduct _postProcessingComponentLst is null!");
                    return false;
                }
                // True only when every component is ready; an empty list counts as ready.
                _isReady = true;
                for (int i = 0; i < PostProcessingComponentLst.Count; i++)
                {
                    if (PostProcessingComponentLst[i].IsReady == false)
                    {
                        _isReady = false;
                    }
                }
                return _isReady;
            }
        }

        public PostProcessingProduct(PostProcessingConfig postProcessConfig)
        {
            // A null config leaves the component list null and the product not playing; IsEnable
            // and IsReady then report false.
            PostProcessConfig = postProcessConfig;
            if (postProcessConfig == null)
            {
                Debug.Log("PostProcessingProduct postProcessConfig is null!");
                return;
            }
            // These setters write the same values back into the config.
            name = postProcessConfig.Name;
            IsLoop = postProcessConfig.IsLoop;
            AnimatorTotalTime = postProcessConfig.RunTotalTime;
            PostProcessingComponentLst = new List<PostProcessingComponent>();
            // The list is still empty here, so Play only sets the playing flag; components added
            // later by the controller's Load keep their own enable state.
            Play();
        }

        public PostProcessingProduct(PostProcessingComponent postProcessingComponent)
        {
            // Editor product: it loops with a total time of zero, so Run always passes progress 0.
            name = "新的成品";
            PostProcessingComponentLst = new List<PostProcessingComponent>();
            AddProductComponent(postProcessingComponent);
            IsLoop = true;
            AnimatorTotalTime = 0.0f;
            Play();
        }

        public void AddProductComponent(PostProcessingComponent postProcessingComponent)
        {
            // The same component instance is added only once; a repeat is logged and ignored.
            if (PostProcessingComponentLst.Contains(postProcessingComponent))
            {
                Debug.Log("PostProcessingProduct _postProcessingComponentLst Contains postProcessingComponent");
                return;
            }
            PostProcessingComponentLst.Add(postProcessingComponent);
        }

        public void Run()
        {
            if (_isPlay == false)
            {
                return;
            }
            if (PostProcessingComponentLst == null)
            {
                Debug.Log("FilterProduct _postProcessingComponentLst is null!");
                return;
            }
            // RunTime is checked before it advances, so the last step can pass the end. With a
            // total of 2, a RunTime of 1.9 and a 0.2 s frame give 2.1 and progress 1.05; the next
            // frame wraps to 0 or stops.
            if (RunTime >= AnimatorTotalTime)
            {
                if (IsLoop)
                {
                    RunTime = 0;
                }
                else
                {
                    // A product that does not loop pauses, then clears post-processing on every
                    // camera known to the manager singleton.
                    Pause();
                    PostProcessingManager.Instance.Clear();
                }
            }
            else
            {

                RunTime += 1.0f * Time.deltaTime;
            }

            foreach (var eff in PostProcessingComponentLst)
            {
                // Progress is RunTime as a share of the total, e.g. 0.5 s of 2 s gives 0.25; a
                // total of zero gives 0 instead of dividing.
                eff.SetRunTime(AnimatorTotalTime == 0 ? 0.0f : (RunTime / AnimatorTotalTime));
            }
        }

        public void Play()
        {
            _isPlay = true;
            if (PostProcessingComponentLst == null)
            {
                return;
            }
            // Play and Pause set each non-null component's enable flag, so pausing also stops it
            // rendering.
            for (int i = PostProcessingComponentLst.Count - 1; i > -1; i--)
            {
                if (PostProcessingComponentLst[i] == null)
                {
                    continue;
                }
                PostProcessingComponentLst[i].IsEnable = true;
            }
        }

        public void Pause()
        {
            _isPlay = false;
            if (PostProcessingComponentLst == null)
            {
                return;
            }
            for (int i = PostProcessingComponentLst.Count - 1; i > -1; i--)
            {
                if (PostProcessingComponentLst[i] == null)
                {
                    continue;
                }
                PostProcessingComponentLst[i].IsEnable = false;
            }
        }

        public void Preview()
        {
            Play();
        }

        public PostProcessingConfig ToConfig()
        {
            // Components are written in list order, which for a product made by the controller's
            // Load is the reverse of its source config; RunTotalTime and IsLoop are copied, the
            // name is not.
            var lst = new List<PostProcessingFilterData>();
            var conig = new PostProcessingConfig { PostProcessingFilterDatas = lst };
            int filterCount = PostProcessingComponentLst.Count;
            for (int i = 0; i < filterCount; i++)
            {
                lst.Add(PostProcessingComponentLst[i].Serialize());
            }
            conig.RunTotalTime = AnimatorTotalTime;
            conig.IsLoop = IsLoop;
            return conig;
        }

        public byte[] GetPriview()
        {
            // Renders the main camera once into a 1024 by 1024 temporary texture and reads it back
            // through the active render texture, since ReadPixels copies from whichever texture is
            // active.
            RenderTexture temporary = RenderTexture.GetTemporary(1024, 1024);
            Camera.main.targetTexture = temporary;
            Camera.main.Render();
            RenderTexture.active = temporary;
            Texture2D texture2D = new Texture2D(1024, 1024);
            texture2D.ReadPixels(new Rect(0f, 0f, 1024f, 1024f), 0, 0);
            texture2D.Apply();
            byte[] bytes = texture2D.EncodeToJPG();
            // Sets the active texture and the camera target to null before releasing, so the
            // camera draws to the screen again; earlier values are not restored.
            RenderTexture.active = null;
            Camera.main.targetTexture = null;
            RenderTexture.ReleaseTemporary(temporary);
            // Object here is UnityEngine.Object; the temporary Texture2D is destroyed once its
            // bytes are encoded.
            Object.Destroy(texture2D);
            return bytes;
        }

        public void OnEnable()
        {
            foreach (var filterEffect in PostProcessingComponentLst)
            {
                filterEffect.OnEnable();
            }
        }

        public void OnDisable()
        {
            foreach (var filterEffect in PostProcessingComponentLst)
            {
                filterEffect.OnDisable();
            }
        }

        public void OnPreCull()
        {
            foreach (var filterEffect in PostProcessingComponentLst)
            {
                filterEffect.OnPreCull();
            }
        }

        public void OnPreRender()
        {
            foreach (var filterEffect in PostProcessingComponentLst)
            {
                filterEffect.OnPreRender();
            }
        }

        public void OnPostRender()
        {
            foreach (var filterEffect in PostProcessingComponentLst)
            {
                filterEffect.OnPostRender();
            }
        }

        public void OnRenderImage(RenderTexture rt0, RenderTexture rt1, Camera cam)
        {
            foreach (var filterEffect in PostProcessingComponentLst)
            {
                // Each active component renders rt0 into rt1, and rt1 is then copied back into rt0
                // so the next component reads the previous result. With A and B active, B sees A's
                // output and both textures end with B's.
                if (filterEffect.IsEnable && filterEffect.IsReady)
                {
                    filterEffect.RenderImage(rt0, rt1, cam);
                    Graphics.Blit(rt1, rt0);
                }
            }
        }
    }
}
