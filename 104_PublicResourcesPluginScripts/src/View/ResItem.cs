/*
 * Shows one result card: Awake builds its ResItemPresenter, binds child widgets by name and wires
 * clicks, and the presenter fills the card through the setter methods. Clicking the cover or the
 * open button asks the presenter for the book detail. Collecting notifies the presenter and starts
 * a fly animation. That animation copies the cover onto DlgPublicResourcesPanel, moves the copy
 * toward the panel's bookstack image in Update, then pulses that image and briefly shows its
 * add-one image.
 */
namespace PublicResourcesPlugin.Scripts.View
{
    using global::PublicResourcesPlugin.Scripts.Common;
    using global::PublicResourcesPlugin.Scripts.Interface;
    using global::PublicResourcesPlugin.Scripts.Model;
    using global::PublicResourcesPlugin.Scripts.Presenter;
    using UnityEngine;
    using UnityEngine.UI;

    public class ResItem : MonoBehaviour,IFrontCategoryResItem
    {
        private ResItemPresenter resItemPresenter;

        private Text tvName;
        private Button btnOpen;
        private Text tvBookSize;
        private GameObject bookCover;
        private Button btnCollect;
        private Image ivCanelCollect;
        private Image ivCover;
        private Image ivCollected;
        private GameObject copyCover;
        private Transform startTransform;
        private Transform endTransform;
        private float speed = 0.25f;
        /// <summary>
        /// Set when the flying copy reaches its target; it drives the pulse and add-one phase in
        /// Update.
        /// </summary>
        private bool isArrive = false;
        /// <summary>
        /// Seconds the bookstack icon stays enlarged before the add-one image shows for addOneTime;
        /// both timers go back to 0.3 when the sequence ends.
        /// </summary>
        private float myBookstackTime = 0.3f;
        private float addOneTime = 0.3f;
        private Image mImagAddOne;
        /// <summary>
        /// The presenter is created first, then the widgets, then the listeners, because
        /// InitListener checks the widgets that InitView found.
        /// </summary>
        void Awake()
        {
            InitPresenter();
            InitView();
            InitListener();
        }

        private void InitPresenter()
        {
            resItemPresenter = new ResItemPresenter(this, gameObject);
        }

        public void SetPresenterData<T>(T data)
        {
            resItemPresenter.SetPresenterData(data);
        }

        private void InitView()
        {
            var  ndBind = new NDPluginsKit.UISystem.FrameworkUIBind(this.transform);
            if (ndBind != null)
            {
                bookCover = ndBind.GetGameObject("BookCover");
                tvName = ndBind.GetComponent<Text>("Describe");
                ivCover = ndBind.GetComponent<Image>("Cover");
                btnOpen = ndBind.GetComponent<Button>("OpenButton");
                btnCollect = ndBind.GetComponent<Button>("Collect");
                ivCollected = ndBind.GetComponent<Image>("Collected");
                ivCanelCollect = ndBind.GetComponent<Image>("CanelCollect");
                tvBookSize = ndBind.GetComponent<Text>("BookSize");
            }
        }

        private void InitListener()
        {
            if (btnOpen)
            {
                btnOpen.onClick.AddListener(OnBtnOpenClick);
            }
            if (btnCollect)
            {
                btnCollect.onClick.AddListener(OnBtnCollect);
            }
            if (ivCover)
            {
                // Reuses a Button already on the cover or adds one, so clicking the cover opens
                // the book just as the open button does.
                var coverBtn=ivCover.GetComponent<Button>();
                if (coverBtn == null)
                {
                    coverBtn = ivCover.gameObject.AddComponent<Button>();
                }
                coverBtn.onClick.AddListener(OnBtnOpenClick);
            }
        }

        private void OnBtnOpenClick()
        {
            resItemPresenter.OpenBookDetail();
        }

        private void OnBtnCollect()
        {
            resItemPresenter.OnResCollect();
            Fly();
        }

        /// <summary>
        /// When collected, the collected and cancel images show and the collect button hides; when
        /// not collected, all three are reversed.
        /// </summary>
        public void HasCollected(bool isCollected)
        {
            if (btnCollect)
            {
                btnCollect.gameObject.SetActive(!isCollected);
            }
            if (ivCollected)
            {
                ivCollected.gameObject.SetActive(isCollected);
            }
            if (ivCanelCollect)
            {
                ivCanelCollect.gameObject.SetActive(isCollected);
            }
        }

        /// <summary>
        /// A null texture is ignored; the sprite spans the whole texture with a centred pivot.
        /// </summary>
        public void SetConverSprite(Texture2D texture2D)
        {
            if (ivCover && texture2D!=null)
            {
                var sprite = Sprite.Create(texture2D, new Rect(0,0,texture2D.width,texture2D.height),new Vector2(0.5f,0.5f));
                ivCover.sprite = sprite;
            }
        }

        public void SetItemName(string strName)
        {
            if (tvName)
            {
                tvName.text = strName;
            }
        }

        private void Fly()
        {
            if (bookCover)
            {
                var ui = NDPluginsKit.UISystem.FrameworkUIManager.GetInstance();
                var pdPanel=ui.GetPDType<DlgPublicResourcesPanel>();
                // worldPositionStays true keeps the copy at the cover's on-screen spot while it is
                // parented to the main panel, so it can fly outside this card.
                copyCover = Instantiate(bookCover, pdPanel.transform, true);
                startTransform = copyCover.transform;
                endTransform = pdPanel.mImgMyBookstack.transform;
                mImagAddOne = pdPanel.mImgAddOne;
            }
        }

        /// <summary>
        /// startTransform is the copy's own transform, so each frame moves it by Time.deltaTime
        /// times 5 of the remaining gap and shrinks it toward quarter scale. At 60 fps that is
        /// about 8 percent of the distance per frame, an easing approach. The copy counts as
        /// arrived within 10 units on both x and y.
        /// </summary>
        void Update()
        {
            if (copyCover && endTransform && bookCover)
            {
                copyCover.transform.localScale = Vector3.Lerp(startTransform.localScale, Vector3.one/4, Time.deltaTime * 3);
                copyCover.transform.position = Vector3.Lerp(startTransform.position, endTransform.position, Time.deltaTime * 5);
                if (Mathf.Abs((copyCover.transform.position - endTransform.position).x) <= 10 && Mathf.Abs((copyCover.transform.position - endTransform.position).y) <= 10)
                {
                    GameObject.Destroy(copyCover);
                    isArrive = true;
                }
            }
            // After arrival the bookstack icon is held at 1.1 scale for 0.3 s. It is then reset
            // while the add-one image shows for another 0.3 s, after which the timers and the flag
            // reset for the next collect.
            if (isArrive && endTransform && mImagAddOne)
            {
                endTransform.localScale = Vector3.one * 1.1f;
                myBookstackTime -= Time.deltaTime;
                if (myBookstackTime <= 0)
                {
                    endTransform.localScale = Vector3.one;
                    mImagAddOne.gameObject.SetActive(true);
                    addOneTime -= Time.deltaTime;
                    if(addOneTime <= 0)
                    {
                        mImagAddOne.gameObject.SetActive(false);
                        myBookstackTime = 0.3f;
                        addOneTime = 0.3f;
                        isArrive = false;
                    }
                }
            }
        }

        public void SetBookSize(string bookSize)
        {
            if (tvBookSize)
            {
                tvBookSize.text = bookSize;
            }   
        }
    }
}
