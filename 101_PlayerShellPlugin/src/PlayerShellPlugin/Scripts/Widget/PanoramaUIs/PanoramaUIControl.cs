/*
 * Drives the panorama player's on-screen controls. InitControl finds every widget by child path,
 * hooks up the buttons and sliders, keeps the pipe that the panorama's BaseCtrl returns from
 * ConnectPipe when given this object, and listens for incoming play, pause and progress events.
 * The IPanoramaInfoPipe setters refresh the widgets. The button and slider handlers write State,
 * Precent, Volume and Track to the pipe and raise matching outgoing events. InitControl must run
 * before any setter or handler, because every widget field stays null until then; OnDestroy
 * removes the listeners it added.
 */
using UnityEngine;
using PlayerShellCommon;
using PlayerShellCommon.Data;
using PlayerShellCommon.EventDispatcher;
using PlayerShellPlugin.Common;
using PlayerShellPlugin.Common.Log;
using PanoramaFactory;
using MEDIA_TYPE = PanoramaFactory.MEDIA_TYPE; // the pipe's media type is 097's
using DEVICE = PlayerShellCommon.Data.VR_DEVICE;
using System.Collections.Generic;
using PlayerShellCommon.EasyTouchBundle;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using PlayerShellCommon.OperateControl;
using PlayerShellPlugin.Scripts.Widget.Tips;

namespace PlayerShellPlugin.Scripts.Widget.PanoramaUIs
{
	public class PanoramaUIControl : MonoBehaviour, IPanoramaInfoPipe, IOperateControlMeida
	{
		public Button playBtn;
		public Button pauseBtn;
		public Button stopBtn;
		public Button stopBtn2;
		public Button listBtn;	
		public Button soundBtn;
		public Button trackBtn;
		public Text timeLabel;
		public Text totalTimeLabel;
		public Text infoLabel;
		public Text trackLabel;
		public GameObject soundPanel;
		public Image soundImage;
		[SerializeField]
		private List<Image> soundSpriteList = new List<Image>();
		[SerializeField]
		private VRVideoSlider videoSlider;
		[SerializeField]
		private Slider soundSlider;
		[SerializeField]
		private IPanoramaInfoPipe panoramaPipe = null;

		/// <summary>
		/// 1 while the label shows the accompaniment text and 2 for vocals; OnTrackBtn flips it and
		/// sends the same number to the pipe.
		/// </summary>
		private int track = 1;
		/// <summary>
		/// True only while the Volume setter moves soundSlider, so OnDragSound, raised by that
		/// change, updates the icon without sending the volume back to the pipe.
		/// </summary>
		private bool initSound = false;
        /// <summary>
        /// Last progress written through Precent; multiplied by videoLength it gives the elapsed
        /// milliseconds shown in timeLabel.
        /// </summary>
        private float percent = 0f;
		/// <summary>
		/// Total length, which FormatTime reads as milliseconds.
		/// </summary>
		private long videoLength = 0;
		private float currentSoundValue;
		/// <summary>
		/// True between the slider's pointer-down and pointer-up, so incoming progress updates the
		/// label but does not move the handle the user is dragging.
		/// </summary>
		private bool _pointDown = false;
		/// <summary>
		/// Latest slider value during a drag, sent to the pipe on release.
		/// </summary>
		private float _currentVideoProgress;

		public void InitControl(AssetBundleLoader load, GameObject panorama)
		{
			// Runs first because every setter and handler dereferences the widgets it finds.
			InitUIObj(load,panorama);

			var baseCtrl = panorama.GetComponent<BaseCtrl>();
			panoramaPipe = baseCtrl.ConnectPipe(this);

			EventDispatcher.AddEventListener<float>(MessageField.PanoramaChangeValueIn, PanoramaChangeValueIn);
			EventDispatcher.AddEventListener<bool>(MessageField.PanoramaPlayIn, PanoramaPlayIn);
			EventDispatcher.AddEventListener<bool>(MessageField.PanoramaPauseIn, PanoramaPauseIn);
		}

		private void InitUIObj(AssetBundleLoader load, GameObject panorama)
		{
            //2018/05/30 由于加载AB包，这里不能再通过编辑器拖拽出来，所以通过代码查找按钮
			Transform mainCanvas = this.transform.Find("PanoramaUIControl");
			mainCanvas.gameObject.SetActive(true);
			//opt
			Transform optPanel = mainCanvas.Find("OptPanel");
			optPanel.gameObject.SetActive(true);
			//左下角
			playBtn = optPanel.Find("PlayBtn").GetComponent<Button>();
			playBtn.onClick.AddListener(OnPlayBtn);

			pauseBtn = optPanel.Find("PasueBtn").GetComponent<Button>();
			pauseBtn.onClick.AddListener(OnPauseBtn);

			//滑动条
			Transform videoSliderRoot = optPanel.Find("VideoSlider");

			//右侧
			Transform sliderSelf = videoSliderRoot.Find("Slider");
			// The slider component is added at runtime, so its fill and handle rects are assigned
			// here from fixed child paths.
			videoSlider = sliderSelf.gameObject.AddComponent<VRVideoSlider>();
			videoSlider.fillRect    = sliderSelf.Find("Fill Area/Fill").GetComponent<RectTransform>();
			videoSlider.handleRect  = sliderSelf.Find("Handle Slide Area/Handle").GetComponent<RectTransform>();


            //2017/6/18 全景界面是否可拖拽
		    videoSlider.enabled = GlobalValues.CurrentMediaInfo.GetEnableDrag();

            videoSlider.onValueChanged.AddListener(OnDragPrecent);
			videoSlider.RegisterPointDownEvent(OnPointDown);
			videoSlider.RegisterPointUpEvent(OnPointUp);

			//3699/3600:00
			timeLabel = videoSliderRoot.Find("TimeLabel").GetComponent<Text>();
			totalTimeLabel = videoSliderRoot.Find("TimeLabelTotal").GetComponent<Text>();
			infoLabel = videoSliderRoot.Find("InfoLabel").GetComponent<Text>();

			//播放停止按钮
			stopBtn2 = optPanel.Find("StopBtn2").GetComponent<Button>();
			stopBtn2.onClick.AddListener(OnStopBtn);

			//声音控制器
			Transform rightPanel = optPanel.Find("RightPanel");
			Transform soundRoot = rightPanel.Find("Sound");
			soundPanel = soundRoot.Find("SoundPanel").gameObject;
			soundSlider = soundPanel.transform.Find("Slider").GetComponent<Slider>();
			soundSlider.onValueChanged.AddListener(OnDragSound);
			soundBtn = soundRoot.Find("SoundBtn").GetComponent<Button>();
			soundImage = soundBtn.transform.Find("SoundImage").GetComponent<Image>();
			soundBtn.onClick.AddListener(OnSoundBtn);

			stopBtn = rightPanel.Find("StopBtn").GetComponent<Button>();
			stopBtn.onClick.AddListener(OnStopBtn);

			listBtn = rightPanel.Find("List").GetComponent<Button>();
			listBtn.onClick.AddListener(OnListBtn);

			trackBtn =rightPanel.Find("Track").GetComponent<Button>();
			trackBtn.onClick.AddListener(OnTrackBtn);

			trackLabel=trackBtn.transform.Find("Text").GetComponent<Text>();
			trackLabel.text=LanguageConfigMgr.GetInstance().GetLanguageValue("accompaniment");

			// Each child of soundImage is hidden and kept only as a sprite source;
			// UpdateSoundSprite copies the chosen child's sprite onto soundImage.
			for (int i = 0; i < soundImage.transform.childCount; i++)
			{
				Transform tx = soundImage.transform.GetChild(i);
				soundSpriteList.Add(tx.GetComponent<Image>());
				tx.gameObject.SetActive(false);
			}

			if (soundSpriteList.Count < 8)
			{
				Debug.LogWarning("soundSpriteList 丢失");
			}
		}



		//2017/2/10 int State 0 (Stop)   4 (Complete),   other state
		public int State
		{
			set
			{
				// 1 is the value OnPlayBtn sends and shows the pause button; every other value,
				// including the 2 sent on pause, shows the play button.
				if (1 == value)
				{
                    pauseBtn.gameObject.SetActive(true);
					playBtn.gameObject.SetActive(false);
				}
				else
				{
                    pauseBtn.gameObject.SetActive(false);
                    playBtn.gameObject.SetActive(true);
				}

                //视频播放结束
                if (4 == value)
                {
                    // On completion, seeking is disabled and both the slider and the elapsed label
                    // go back to zero; any other state enables seeking again.
                    videoSlider.interactable = false;
                    videoSlider.value2 = 0;
                    timeLabel.text = FormatTime(0);
                }
                else
                {
                    videoSlider.interactable = true;
                }
			}
		}

		public float Precent
		{
			set
			{
				percent = value;
				// Example: with videoLength 200000 and value 0.25, the label shows
				// FormatTime(50000), which is 00:50.
				if (!_pointDown) videoSlider.value2 = percent;

				var currTime = (int)(videoLength * percent);
				timeLabel.text = FormatTime(currTime);
			}
		}

		public int Volume
		{
			set
			{
                initSound = true;
				// Assigning Slider.value raises onValueChanged when the value changes, which runs
				// OnDragSound while initSound is still set.
				soundSlider.value = value;
				initSound = false;
			}
		}

		public int Track
		{
			set { }
		}

		public bool SoundSwitch
		{
			set { }
		}

		public long Length
		{
			set
			{
				videoLength = value;
				// The elapsed text is recomputed here because it depends on the percent already
				// received, so a length that arrives after progress still gives the right text.
				var currTime = (int)(videoLength * percent);
				timeLabel.text = FormatTime(currTime);
				totalTimeLabel.text = FormatTime((int)videoLength);
			}
		}

		public string mediaName
		{
			set
			{
			    infoLabel.text = "正在播放 <<" + value + ">>";
			}
		}

		public int mediaType
		{
			set
			{
				PlayerLogger.Log("mediaType  "+value);
				// Panorama video keeps almost every control; picture and skybox drop the track,
				// list, info and second stop controls; any other type hides playback controls
				// entirely.
				if(value == (int)MEDIA_TYPE.VIDEO_PANO)
				{
					
					stopBtn2.gameObject.SetActive(false);
				}
				else if(value == (int)MEDIA_TYPE.PICTURE || value == (int)MEDIA_TYPE.SKYBOX)
				{
					trackBtn.gameObject.SetActive(false);
					listBtn.gameObject.SetActive(false);
					infoLabel.gameObject.SetActive(false);
					stopBtn2.gameObject.SetActive(false);
				}
				else
				{
					stopBtn.gameObject.SetActive(false);
					trackBtn.gameObject.SetActive(false);
					listBtn.gameObject.SetActive(false);
					videoSlider.transform.parent.gameObject.SetActive(false);
					playBtn.gameObject.SetActive(false);
					pauseBtn.gameObject.SetActive(false);
					soundBtn.gameObject.SetActive(false);
					infoLabel.gameObject.SetActive(false);
				}

				//2017/7/20 如果全景界面为嵌入窗口,天光，返回列表按钮影藏
				if (GlobalValues.CurrentWindowInfo.playerWindowState == PlayerWindowState.InsetWindow)
				{
					listBtn.gameObject.SetActive(false);
				}

				if (GlobalValues.CurrentWindowInfo.playerWindowState != PlayerWindowState.FullScreen)
				{
					stopBtn.gameObject.SetActive(false);
					stopBtn2.gameObject.SetActive(false);
				}
                // Checked last, so on any device other than PC the first stop button is shown
                // again even in non-fullscreen windows, and the second one stays hidden.
                if (GlobalValues.CurrentConfigInfo.devices != DEVICE.PC)
                {
					stopBtn.gameObject.SetActive(true);
					stopBtn2.gameObject.SetActive(false);
                }
			}
		}

		public string fileName
		{
			set { }
		}

		public void OnPlayBtn()
		{
			panoramaPipe.State = 1;
            // PanoramaPlayIn also calls this method, so an incoming play event is echoed as
            // PanoramaPlayOut as well.
            EventDispatcher.TriggerEvent<bool>(MessageField.PanoramaPlayOut, true);
		}

		public void OnPauseBtn()
		{
			panoramaPipe.State = 2;
            // PanoramaPauseIn also calls this method, so an incoming pause event is echoed as
            // PanoramaPauseOut.
            EventDispatcher.TriggerEvent<bool>(MessageField.PanoramaPauseOut, true);
		}

		public void OnStopBtn()
		{
			// Both stop buttons share this handler.
			EventDispatcher.TriggerEvent(MessageField.CloseCurrentPlay);
		}

        /// <summary>
        /// 进度条控制
        /// </summary>
        /// <param name="value"></param>
		public void OnDragPrecent(float value)
		{
			// Only records the value; the pipe hears nothing until OnPointUp, so dragging does not
			// seek on every change.
			_currentVideoProgress = value;
			if (videoSlider)
				videoSlider.value = value;
		}

		public void OnPointDown()
		{
			_pointDown = true;
		}

		//2017/7/3 滑动条鼠标释放
		public void OnPointUp()
		{
			if (panoramaPipe != null)
			{
				// The pipe receives the recorded drag value, while the outgoing event carries the
				// slider's own value.
				panoramaPipe.Precent = _currentVideoProgress;
				EventDispatcher.TriggerEvent<float>(MessageField.PanoramaChangeValueOut, videoSlider.value);
				PlayerLogger.Log("value  " + videoSlider.value);
			}
			// Cleared even when there is no pipe, so Precent resumes moving the handle.
			_pointDown = false;
		}

		public void OnTrackBtn()
		{
			if(track == 1)
			{
				track = 2;
				trackLabel.text=LanguageConfigMgr.GetInstance().GetLanguageValue("vocals");
				panoramaPipe.Track = 2;
			}
			else
			{
				track = 1;
				trackLabel.text=LanguageConfigMgr.GetInstance().GetLanguageValue("accompaniment");
				panoramaPipe.Track = 1;
			}
		}

		public void OnSoundBtn()
		{
			// The icon is refreshed because its index depends on whether the panel is open.
			soundPanel.gameObject.SetActive(!soundPanel.gameObject.activeSelf);
			UpdateSoundSprite();
		}

		public void OnDragSound(float value)
		{
			currentSoundValue = value;
			UpdateSoundSprite();
			if(!initSound)
			{
				panoramaPipe.Volume = (int)value;
			}
		}

		protected void UpdateSoundSprite()
		{
			// Volume of 0 or less, up to 30, up to 60 and above 60 gives 0 to 3, and a closed
			// panel adds 4; volume 45 with the panel closed picks entry 6.
			int state = 0;
			if (currentSoundValue <= 0)
				state = 0;
			else if (currentSoundValue <= 30)
				state = 1;
			else if (currentSoundValue <= 60)
				state = 2;
			else
				state = 3;

			if(!soundPanel.activeSelf)
			{
				state += 4;
			}
			soundImage.sprite = soundSpriteList[state].sprite;
		}

		private void OnListBtn()
		{
			EventDispatcher.TriggerEvent(MessageField.KTVLIST);
		}

		string FormatTime(int millseconds)
		{
			// Hours appear only when nonzero: 3723000 ms gives 01:02:03 and 65000 ms gives 01:05.
			var ts = TimeSpan.FromMilliseconds(millseconds);
			var sb = new System.Text.StringBuilder();
			if (ts.Hours > 0)
			{
				sb.AppendFormat("{0:D2}:", ts.Hours);
			}
			sb.AppendFormat("{0:D2}:", ts.Minutes);
			sb.AppendFormat("{0:D2}", ts.Seconds);
			return sb.ToString();
		}

		public void VolumeControl(float volume)
		{
			// Setting the slider raises OnDragSound with initSound false, so the volume also
			// reaches the pipe.
			soundSlider.value = volume;
		}

		public void StateControl(int state)
		{
			// 0 pauses, 1 plays and other values are ignored; unlike the buttons, this raises no
			// outgoing event.
			if (state == 0)
			{
				panoramaPipe.State = 2;
			}
			else if (state == 1)
			{
				panoramaPipe.State = 1;
			}
		}

		public void ProgressControl(float time)
		{
		}

		public void PlayFileByName(string name, int start)
		{
		}

		private void PanoramaChangeValueIn(float value)
		{
			// Writes straight to the pipe without raising PanoramaChangeValueOut, so the incoming
			// value is not echoed.
			panoramaPipe.Precent = value;
		}

		private void PanoramaPlayIn(bool b)
		{
			OnPlayBtn();
		}

		private void PanoramaPauseIn(bool b)
		{
			OnPauseBtn();
		}

		private void OnDestroy()
		{
			// Matches the three AddEventListener calls in InitControl.
			EventDispatcher.RemoveEventListener<float>(MessageField.PanoramaChangeValueIn, PanoramaChangeValueIn);
			EventDispatcher.RemoveEventListener<bool>(MessageField.PanoramaPlayIn, PanoramaPlayIn);
			EventDispatcher.RemoveEventListener<bool>(MessageField.PanoramaPauseIn, PanoramaPauseIn);
		}
	}
}
