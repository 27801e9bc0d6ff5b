/*
 * Drives the video player's top and bottom tool areas and its playback from mouse input. The
 * constructor subscribes to click and hover events on a child MousePointerEvent and to the
 * player's fullscreen events. Update has to be called every frame. In fullscreen on Windows it
 * converts the player's world corners to a screen rectangle, tests the pointer against it and
 * reacts only when the pointer crosses the edge. A three-second coroutine, held in _task, hides
 * the areas again. Showing is immediate, and hiding happens only after that delay and only if the
 * player is still fullscreen.
 */
using JetBrains.Annotations;
using MeldeLor.UI.Extension.Common;
using System;
using System.Collections;
using TaskManager;
using UnityEngine;
using UnityEngine.EventSystems;


namespace MeldeLor.UI
{
    [Serializable]
    public class MouseController : IPeripheralController
    {
        [SerializeField]
        private VideoPlayer _videoPlayer;

        [SerializeField]
        private RectTransform _playerRectTransform;

        /// <summary>
        /// These arrays hold the corners from the last bounds computation, so GetTargetBound can
        /// skip conversion while the rect neither moves nor resizes.
        /// </summary>
        [SerializeField]
        private Vector3[] _previousViewPortCorners = new Vector3[4];

        [SerializeField]
        private Vector3[] _currentViewPortCorners = new Vector3[4];

        private float _minY;
        private float _maxY;
        private float _minX;
        private float _maxX;

        private bool _isVideoBarVisible;

        private Task _task;

        /// <summary>
        /// The two flags make each crossing act once. Because inside starts as true, the first
        /// frame the pointer spends outside starts the hide timer, and the first frame inside does
        /// nothing.
        /// </summary>
        private bool _isAlreadyInBound = true;
        private bool _isAlreadyOutBound = false;

        /// <exception cref="ArgumentNullException"></exception>
        public MouseController([NotNull] VideoPlayer videoPlayer)
        {
            if (videoPlayer == null)
            {
                throw new ArgumentNullException(nameof(videoPlayer));
            }

            _videoPlayer = videoPlayer;
            _playerRectTransform = videoPlayer.GetComponent<RectTransform>();

            // The player or one of its children must have a MousePointerEvent, because the next
            // lines dereference it.
            var _mousePointerEvent = _videoPlayer.GetComponentInChildren<MousePointerEvent>();
            _mousePointerEvent.SingleClickEvent.AddListener(SingleClcik);
            _mousePointerEvent.DoubleClickEvent.AddListener(DoubleClick);

            _mousePointerEvent.HoverEnterEvent.AddListener(() =>
            {
                UpdateToolAreaVisible(true);
            });

            _videoPlayer.OnExitedFullscreen += () =>
            {
                UpdateToolAreaVisible(true);
            };

            // Entering fullscreen shows both areas and then starts the three-second hide
            // countdown.
            _videoPlayer.OnAlreadyEnterFullScreen += () =>
            {
                UpdateToolAreaVisible(true);

                _task = Task.CreateTask(ShowForWhile(), true);
            };
        }

        private void DoubleClick()
        {
            // Double clicks are ignored until a file path is set, so fullscreen cannot be toggled
            // with nothing loaded.
            if (string.IsNullOrEmpty(_videoPlayer.FilePath))
            {
                return;
            }

            if (_videoPlayer.IsFullScreen)
            {
                _videoPlayer.ExitFullScreen();
            }
            else
            {
                _videoPlayer.EnterFullScreen();
            }
        }

        private void SingleClcik()
        {
            // In fullscreen with the bars hidden, a click only reveals them and restarts the hide
            // timer. Every other click toggles between play and pause.
            if (!_isVideoBarVisible && _videoPlayer.IsFullScreen)
            {
                UpdateToolAreaVisible(true);

                _task = Task.CreateTask(ShowForWhile(), true);
            }
            else
            {
                if (_videoPlayer.IsPlaying)
                {
                    _videoPlayer.Pause();
                }
                else
                {
                    _videoPlayer.Play();
                }
            }
        }

        public void Update()
        {
            MouseHover();
        }

        private void MouseHover()
        {
            // Only the Windows player and the Windows editor get hover tracking. Other platforms
            // rely on the click and hover events.
            if (Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WindowsEditor)
            {
                //a temporary measure to defend other platforms.
                return;
            }

            if (!_videoPlayer.IsFullScreen)
            {
                return;
            }

            GetTargetBound();

            var position = Input.mousePosition;

            // The left edge and both vertical edges are exclusive, and the right edge is
            // inclusive. The pointer must also be over a UI object, so a point inside the
            // rectangle with no UI under it counts as outside.
            if (position.x > _minX
                && position.x <= _maxX
                && position.y > _minY
                && position.y < _maxY
                && EventSystem.current.IsPointerOverGameObject())
            {
                _isAlreadyOutBound = false;

                if (_isAlreadyInBound)
                {
                    return;
                }

                _isAlreadyInBound = true;

                UpdateToolAreaVisible(true);

                // Stopping the pending task keeps the bars visible for as long as the pointer
                // stays over the player.
                _task?.Stop();
            }
            else
            {
                _isAlreadyInBound = false;

                if (_isAlreadyOutBound)
                {
                    return;
                }

                _isAlreadyOutBound = true;

                // Leaving the bounds does not hide at once. It starts a new three-second
                // countdown.
                _task = Task.CreateTask(ShowForWhile(), true);
            }
        }

        private void UpdateToolAreaVisible(bool isVisible)
        {
            _isVideoBarVisible = isVisible;

            _videoPlayer.BottomArea.gameObject.SetActive(isVisible);
            _videoPlayer.TopArea.gameObject.SetActive(isVisible);
        }

        private void GetTargetBound()
        {
            _playerRectTransform.GetWorldCorners(_currentViewPortCorners);

            // If all four corners are unchanged, the cached min and max values are still correct
            // and the conversion is skipped.
            if (_currentViewPortCorners[0].Equals(_previousViewPortCorners[0])
                && _currentViewPortCorners[1].Equals(_previousViewPortCorners[1])
                && _currentViewPortCorners[2].Equals(_previousViewPortCorners[2])
                && _currentViewPortCorners[3].Equals(_previousViewPortCorners[3]))
            {
                return;
            }

            _previousViewPortCorners[0] = _currentViewPortCorners[0];
            _previousViewPortCorners[1] = _currentViewPortCorners[1];
            _previousViewPortCorners[2] = _currentViewPortCorners[2];
            _previousViewPortCorners[3] = _currentViewPortCorners[3];

            // Overlay canvases have no world camera. With a null camera, WorldToScreenPoint
            // returns the world position as the screen point.
            var canvas = _videoPlayer.AttachTargetInFullScreen.GetComponentInParent<Canvas>();
            var camera = canvas.worldCamera;

            Vector2 v1 = RectTransformUtility.WorldToScreenPoint(camera, _currentViewPortCorners[0]);
            Vector2 v2 = RectTransformUtility.WorldToScreenPoint(camera, _currentViewPortCorners[1]);
            Vector2 v3 = RectTransformUtility.WorldToScreenPoint(camera, _currentViewPortCorners[2]);
            Vector2 v4 = RectTransformUtility.WorldToScreenPoint(camera, _currentViewPortCorners[3]);


            // GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
            // bottom-right. So the bottom corners give the Y minimum, the top corners the Y
            // maximum, the left corners the X minimum and the right corners the X maximum.
            _minY = Mathf.Min(v1.y, v4.y);
            _maxY = Mathf.Max(v2.y, v3.y);

            _minX = Mathf.Min(v2.x, v1.x);
            _maxX = Mathf.Max(v3.x, v4.x);
        }

        private IEnumerator ShowForWhile()
        {
            yield return new WaitForSeconds(3);

            // Bars are hidden only if the player is still fullscreen. If it left fullscreen during
            // the wait, the bars stay shown.
            if (_videoPlayer.IsFullScreen)
            {
                UpdateToolAreaVisible(false);
            }
        }
    }
}
