/*
 * Fades an Image's alpha linearly from its value at Play to an end value over a duration.
 * SetFadeTarget must come before Play, because Play reads the starting alpha and the size of the
 * change. While the action is active, OnProcess advances the timer and writes the new alpha. When
 * the time is up, it snaps the alpha to the end value, marks the action finished and calls Finsh,
 * which fires the end callback and lets a sequence move on. Per-frame work only takes place when
 * an Image is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SRRpgCameraControlLib
{
    [Autofac.Register(Singleton = false)]
    public class ImageFadeAction : CameraActionActionBase, ICameraFadeActionPerformance
    {
        private Image m_image;
        private Material m_material;
        private float m_duringtime = 0;
        private float timer = 0;

        private float m_endvalue;
        private float m_Delta;
        private float m_startValue;

        public ICameraAction GetCameraActionInstance()
        {
            return this;
        }

        public Type GetEventComponent()
        {
            return null;
        }

        public ICameraFadeActionPerformance SetFadeTarget(Material material, float duringtime, float endvalue)
        {
            m_material = material;
            m_duringtime = duringtime;
            m_endvalue = endvalue;
            return this;
        }

        public ICameraFadeActionPerformance SetFadeTarget(Image image, float duringtime, float endvalue)
        {
            m_image = image;
            m_duringtime = duringtime;
            m_endvalue = endvalue;
            return this;
        }
        
        public override void Play()
        {
            base.Play();
            // The material overload leaves m_image null, so the start value is read only
            // when an Image is set.
            if (m_image != null)
            {
                m_startValue = m_image.color.a;
                // The change is stored as an absolute size, and each frame picks the direction.
                // Example: with a start of 1, an end of 0.2 and a duration of 2 s, the delta is
                // 0.8, and at 0.5 s the alpha is 1 − 0.8·0.25 = 0.8.
                m_Delta = Mathf.Abs( m_endvalue - m_startValue);
            }
        }
        public override void OnProcess()
        {
            if (EnableProcess())
            {
                ImageProcess();
                MaterialProcess();
            }
        }
        #region  private 
        private void ImageProcess()
        {
            if (m_image != null)
            {
                // With zero or negative duration, alpha snaps to the end value and the action
                // finishes at once.
                if (m_duringtime <= 0)
                {
                    m_image.color = new Color(m_image.color.r ,m_image.color.g ,m_image.color.b , m_endvalue);
                    // timer goes back to 0 only when the fade finishes.
                    timer = 0;
                    FinshAction();
                    Finsh();
                }else
                {
                    timer += Time.deltaTime;
                    // When the alpha already matches the end value, for example when start and end
                    // are equal, the action waits out the full duration before it finishes.
                    if (Mathf.Approximately(m_image.color.a, m_endvalue))
                    {
                        if (timer >= m_duringtime)
                        {
                            timer = 0;
                            FinshAction();
                            Finsh();
                        }
                    }else
                    {
                        if (timer >= m_duringtime)
                        {
                            // The alpha snaps to the exact end value, because the last
                            // interpolated frame can stop short of it.
                            m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_endvalue);
                            timer = 0;
                            FinshAction();
                            Finsh();
                        }else
                        {
                            // The update callback fires only on interpolating frames. It does not
                            // fire on the finishing frame, nor while the alpha waits at the end
                            // value.
                            UpdateCallBack?.Invoke();
                            // If the current alpha is below the end value, the fade is rising;
                            // otherwise it is falling.
                            if (m_image.color.a < m_endvalue)
                            {
                                m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_startValue + m_Delta * timer / m_duringtime);
                            }else
                            {
                                m_image.color = new Color(m_image.color.r, m_image.color.g, m_image.color.b, m_startValue - m_Delta * timer / m_duringtime);
                            }
                        }
                    }
                }
            }
        }

        private void MaterialProcess()
        {

        }
        #endregion 

        #region Interface Implement
        public IActionPerformance OnStartAction(ActionCallBack callBack)
        {
            StartCallBack += callBack;
            return this;
        }
        public IActionPerformance OnUpdateAction(ActionCallBack callBack)
        {
            UpdateCallBack += callBack;
            return this;
        }
        public IActionPerformance OnFinishAction(ActionCallBack callBack)
        {
            EndCallBack += callBack;
            return this;
        }
        #endregion
    }
}
