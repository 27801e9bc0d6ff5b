/*
 * Builds a temporary BookPro copy of the book on the root canvas, using the two halves of a
 * screenshot from the book camera for its pages and the current cover sprite for its cover. It
 * then plays a zoom to full screen, one right-to-left page flip and a shrink back to the original
 * book's rect. Init must run before PlayBookEnterAnim, because it creates the copy and records the
 * sizes that both tweens use. When the shrink ends, the real book and background are shown again
 * and DestroySelf frees the copy, its runtime textures and this component. Each frame, Update
 * keeps the background behind the copy's other children.
 */
using BookCurl;
using DG.Tweening;
using EBookWindow.Scripts;
using UnityEngine;
using UnityEngine.UI;
using EBookPlugin.Scripts.BookController;
using UniRx;

namespace EBookPlugin.Scripts.EBookUI
{
    public class BookSpecialEffect : MonoBehaviour
    {
        private GameObject _bookGo;
        private GameObject _bookBgGo;
        /// <summary>
        /// The canvas reference resolution becomes the copy's working size. Scale factors are
        /// measured against it.
        /// </summary>
        private float _defaultWidth;
        private float _defaultHeight;

        /// <summary>
        /// These hold the prefab's own size and position, which the exit tween returns to.
        /// </summary>
        private float _originBookWidth;
        private float _originBookHeight;
        private Vector2 _originBookAnchorPos;

        private RectTransform _canvasRect;
        private RectTransform _bookRect;
        private BookPro _bookPro;
        private Texture2D _frontTex;
        private Texture2D _backTex;

        private void Update()
        {
            if (_bookBgGo)
            {
                // The first sibling is drawn first, so the background stays behind the pages.
                _bookBgGo.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// Each early return leaves later fields unset.
        /// </summary>
        public void Init()
        {
            _canvasRect = transform.root.GetComponent<RectTransform>();
            if (_canvasRect == null)
            {
                return;
            }

            _defaultWidth = transform.root.GetComponent<CanvasScaler>().referenceResolution.x;
            _defaultHeight = transform.root.GetComponent<CanvasScaler>().referenceResolution.y;

            var prefabBook = Resources.Load<GameObject>("EBook/Book/BookPro");
            var prefabBookBg = Resources.Load<GameObject>("EBook/Home/HomePrefabs/BookBg");

            if (prefabBook == null)
            {
                return;
            }
            _bookGo = Instantiate(prefabBook, _canvasRect);

            if (_bookGo == null || prefabBookBg == null)
            {
                return;
            }
            _bookPro = _bookGo.AddComponent<BookPro>();
            _bookRect = _bookGo.GetComponent<RectTransform>();
            // The prefab's size and position are saved before the rect is resized to the reference
            // resolution.
            _originBookWidth = _bookRect.sizeDelta.x;
            _originBookHeight = _bookRect.sizeDelta.y;
            _originBookAnchorPos = _bookRect.anchoredPosition;
            _bookRect.sizeDelta = new Vector2(_defaultWidth, _defaultHeight);

            _bookBgGo = Instantiate(prefabBookBg, _bookRect);
            SetActiveBookBg(false);
            // The screenshot in SetPage is taken before the real book is hidden on the following
            // lines, so the capture still contains it.
            _bookGo.gameObject.SetActive(false);
            EBookController.GetInstance().SetActiveBgImg(false);
            SetPage();
            SetCover();
            EBookController.GetInstance().SetActiveBookGameObject(false);
            _bookGo.gameObject.SetActive(true);

            // The copy starts at half scale and moves left by a quarter of that scaled width. For
            // example, with a reference width of 1920, x = -1920 × 0.5 / 4 = -240.
            float scaleSize = 0.5f;
            _bookRect.localScale = new Vector2(scaleSize, scaleSize);
            _bookRect.localPosition = new Vector2(
                - _defaultWidth * scaleSize / 4f, 0);
        }


        private void SetActiveBookBg(bool isEnable)
        {
            if (_bookBgGo)
            {
                _bookBgGo.gameObject.SetActive(isEnable);
            }
        }

        public void PlayBookEnterAnim()
        {
            var duration = 0.5f;
            // The scale is the canvas size divided by the reference size. For example, a 2400×1080
            // canvas with a 1920×1080 reference gives (1.25, 1). DOMoveX moves to world x = 0, not
            // to a local position.
            var xScale = GetFullScreenScaleX();
            var yScale = GetFullScreenScaleY();
            var tween = _bookRect.DOScale(new Vector2(xScale, yScale), duration);
            _bookRect.DOMoveX( 0f, duration);
            if (tween != null)
            {
                tween.OnComplete(() =>
                {
                    Observable.First(Observable.EveryEndOfFrame()).Subscribe((_) =>
                    {
                        // The flip runs right to left over the same 0.5 s, and its completion
                        // callback starts the shrink.
                        PageFlipper.FlipPage(_bookPro, duration, FlipMode.RightToLeft, () =>
                        {
                            PlayBookExitAnim();
                        });
                    }).AddTo(this);
                });
            }
        }
        private void PlayBookExitAnim()
        {
            var duration = 0.5f;
            SetActiveBookBg(true);
            // Multiplying the full-screen scale by original size over reference size makes the
            // copy render at the original size. For example, 1.25 × 960 / 1920 = 0.625, which
            // renders 1920 × 0.625 = 1200, the same as 960 × 1.25.
            var tween = _bookRect.DOScale(new Vector2(GetFullScreenScaleX() * (_originBookWidth / _defaultWidth), GetFullScreenScaleY() * (_originBookHeight / _defaultHeight)), duration);
            _bookRect.DOAnchorPos(_originBookAnchorPos, duration);

            if (tween != null)
            {
                tween.OnComplete(() =>
                {
                    // The real book and background reappear only after the shrink ends, just
                    // before the copy is destroyed.
                    EBookController.GetInstance().SetActiveBookGameObject(true);
                    EBookController.GetInstance().SetActiveBgImg(true);
                    DestroySelf();
                });
            }
        }

        /// <summary>
        /// Returns 0 when there is no canvas; otherwise the root canvas's sizeDelta serves as its
        /// size.
        /// </summary>
        private float GetFullScreenScaleX()
        {
            if (_canvasRect == null)
            {
                return 0;
            }
            return _canvasRect.sizeDelta.x / _defaultWidth;
        }

        private float GetFullScreenScaleY()
        {
            if (_canvasRect == null)
            {
                return 0;
            }
            return _canvasRect.sizeDelta.y / _defaultHeight;
        }

        private void SetCover()
        {
            var sprite = DlgWindowMgr.GetInstance().CurrentBookCoverSprite;
            if (sprite == null)
            {
                return;
            }

            if (_bookPro == null || _bookPro.papers.Length < 1)
            {
                return;
            }

            // The cover sprite goes on a new child image under the first paper's front, with
            // anchors stretched to that face.
            var front = _bookPro.papers[0].Front;
            var imgObj = new GameObject("CoverImg");
            var rect = imgObj.AddComponent<RectTransform>();
            var image = imgObj.AddComponent<Image>();
            image.sprite = sprite;
            imgObj.transform.SetParent(front.transform, false);
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            rect.anchoredPosition3D = Vector3.zero;
        }

        /// <summary>
        /// The screenshot must split into exactly two textures, and the book needs at least two
        /// papers; otherwise no sprite is made. The first half goes on the back of paper 0 and the
        /// second on the front of paper 1.
        /// </summary>
        private void SetPage()
        {
            var cameraScreenShot = new CameraScreenShot();
            cameraScreenShot.Init(EBookCamera.Instance.Get(EBookWindow.Scripts.CameraType.Book));
            var textureList = cameraScreenShot.ScreenShotAndSplitTwo();
            if (textureList == null || textureList.Count != 2)
            {
                return;
            }

            if (_bookPro == null || _bookPro.papers == null || _bookPro.papers.Length < 2)
            {
                return;
            }

            // The textures are kept in fields because destroying the GameObject does not free
            // runtime textures; DestroySelf frees them.
            _frontTex = textureList[0];
            _backTex = textureList[1];
            var frontSp = Sprite.Create(_frontTex, new Rect(0, 0, _frontTex.width, _frontTex.height), new Vector2(0.5f, 0.5f));
            var backSp = Sprite.Create(_backTex, new Rect(0, 0, _backTex.width, _backTex.height), new Vector2(0.5f, 0.5f));

            if (_bookPro.papers[0].Back == null)
            {
                return;
            }
            var paperFront = _bookPro.papers[0].Back;
            InitPaperInfo(paperFront, frontSp);

            if (_bookPro.papers[1].Front == null)
            {
                return;
            }
            var paperBack = _bookPro.papers[1].Front;
            InitPaperInfo(paperBack, backSp);
        }

        private void InitPaperInfo(GameObject paper, Sprite sp)
        {
            if (paper == null || paper.GetComponent<Image>() == null)
            {
                return;
            }
            // The paper's own Image is tinted white. The zero offsets below make the child image
            // exactly fill the paper.
            paper.GetComponent<Image>().color = Color.white;
            var imgObj = new GameObject("PaperImg");
            var rect = imgObj.AddComponent<RectTransform>();
            var image = imgObj.AddComponent<Image>();
            image.sprite = sp;
            imgObj.transform.SetParent(paper.transform, false);
            rect.anchorMax = Vector2.one;
            rect.anchorMin = Vector2.zero;
            rect.anchoredPosition3D = Vector3.zero;
            rect.offsetMax = Vector2.zero;
            rect.offsetMin = Vector2.zero;
        }

        /// <summary>
        /// Destroying _bookGo also removes the child cover, page images and background. The two
        /// textures are freed separately, and then the component removes itself.
        /// </summary>
        private void DestroySelf()
        {
            if (_bookGo)
            {
                Destroy(_bookGo);
            }

            if (_frontTex)
            {
                Destroy(_frontTex);
            }

            if (_backTex)
            {
                Destroy(_backTex);
            }
            Destroy(this);
        }
    }
}
