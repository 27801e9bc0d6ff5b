/*
 * Draws a guide line from a game pad along the path a raycaster computes, and colors it by what
 * the ray hits. SetViewModel binds a view model, and each property change is pushed into the
 * raycaster or the LineRenderer through the DataBinding handlers. The view model's UpdateCallback
 * drives update(), which runs three steps in order. LoadRayResource makes sure the pad has a
 * LineRenderer and a raycaster, DrawGuideLine casts and lays out the line points, and LineView
 * picks the color and FirstHitPoint. The raycaster, lineRenderer and result fields are shared
 * across these steps, so LineView depends on the result that DrawGuideLine stored in the same
 * update.
 */
using Autofac;
using SRInputDeviceLib;
using SRInteractiveBaseLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputInteractiveLib
{
    [RegisterAttribute(typeof(ISRGuideLineView), "GuideLineView")]
    public class SRGuideLineView : ISRGuideLineView
    {
        /// <summary>
        /// Bound view model. It is null until SetViewModel gets a SRGuideLineViewModel, and every
        /// update step reads it.
        /// </summary>
        SRGuideLineViewModel guideLineViewMoel;

        ISRRaycaster raycaster;
        LineRenderer lineRenderer;
        /// <summary>
        /// First hit from the latest DrawGuideLine call; LineView and HitPointHandle read it in the
        /// same update.
        /// </summary>
        RaycastResult result;

        /// <summary>
        /// Lower bound on the spacing of curve points, so a zero or negative SegmentLength cannot
        /// make pd / lineSegmentLength in DrawGuideLine produce a huge or invalid point count.
        /// </summary>
        const float MIN_SEGMENT_LENGTH = 0.01f;

        /// <summary>
        /// Set when the generator mode changes so that the next DrawGuideLine refills the method
        /// container for the new mode, then clears it.
        /// </summary>
        bool modeChange;

        #region DataBinding

        SRInteractiveBaseLib.DataBinding dataBinding;
        public DataBinding DataBinding
        {
            // Created lazily, so RemoveViewModel and SetViewModel can call RemoveAllBindings
            // before any binding exists.
            get
            {
                if (dataBinding == null)
                    dataBinding = new DataBinding();

                return dataBinding;
            }
        }

        public void RemoveViewModel()
        {
            DataBinding.RemoveAllBindings();
        }

        public void SetViewModel(BindableBase viewModel)
        {
            // Clears the old bindings first so handlers tied to a previous view model stop firing;
            // on a wrong type the view stays unbound and update is never hooked.
            DataBinding.RemoveAllBindings();

            this.guideLineViewMoel = viewModel as SRGuideLineViewModel;
            if (guideLineViewMoel == null)
            {
                Debug.Log("The ViewModel type need SRGuideLineViewModel Or inheritance SRGuideLineViewModel");
                return;
            }
            // The view model decides when the view redraws, by calling this callback.
            guideLineViewMoel.UpdateCallback = () => { update(); };
            OnDataBind();
        }

        private void OnDataBind()
        {
            // Each string names the view-model property whose change invokes the paired handler.
            DataBinding.SetBinding(guideLineViewMoel, "RaycastMode", OnRaycastModeChange);
            DataBinding.SetBinding(guideLineViewMoel, "DicMethodType", OnDicMethodTypeChange);
            DataBinding.SetBinding(guideLineViewMoel, "LineEnable", OnLineShowChange);
            DataBinding.SetBinding(guideLineViewMoel, "LayMask", OnLayMaskChange);
            DataBinding.SetBinding(guideLineViewMoel, "Velocity", OnVelocityChange);
            DataBinding.SetBinding(guideLineViewMoel, "Gravity", OnGravityChange);
            DataBinding.SetBinding(guideLineViewMoel, "LineColor", OnLineColorChange);
            DataBinding.SetBinding(guideLineViewMoel, "LineWidth", OnLineWidthChange);
            DataBinding.SetBinding(guideLineViewMoel, "RaycastEnable", OnRaycastEnableChange);
        }
        /// <summary>
        /// 射线模式改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRaycastModeChange(object sender, ValueChangedEventArgs e)
        {
            // Swaps the segment generator from the old mode to the new one and drops every raycast
            // method, since those were set up for the old mode; the methods for the new mode are
            // added on the next DrawGuideLine through modeChange. Before the raycaster exists the
            // change is ignored here, and RaycastInit later reads the current mode from the view
            // model.
            SRRaySegmentGeneratorMode oldValue = (SRRaySegmentGeneratorMode)e.OldValue;
            SRRaySegmentGeneratorMode newValue = (SRRaySegmentGeneratorMode)e.NewValue;

            if (raycaster != null)
            {
                raycaster.raycastMethodContainer.RemoveAll();
                raycaster.segmentContainer.Remove(oldValue);
                raycaster.segmentContainer.Add(newValue);

                raycaster.raycastMode = newValue;
                modeChange = true;
            }
        }

        /// <summary>
        /// 射线方式参数改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDicMethodTypeChange(object sender, ValueChangedEventArgs e)
        {
            // The new value selects which edit to apply to the method container, and the method
            // itself comes from CurrentMethod parsed as an enum member name (Enum.Parse throws if
            // the name matches no member). Every case except RemoveAll acts only when the view
            // model's CurrentMode equals the raycaster's active mode, so edits aimed at another
            // mode leave the container unchanged.
            DicAddRemoveType valueType = (DicAddRemoveType)e.NewValue;

            if (raycaster != null)
            {
                switch (valueType)
                {
                    case DicAddRemoveType.AddRaycastMethod:
                        if (raycaster.raycastMode == guideLineViewMoel.CurrentMode)
                        {
                            SRRaycastMethodMode addMethodtype = (SRRaycastMethodMode)Enum.Parse(typeof(SRRaycastMethodMode), guideLineViewMoel.CurrentMethod);
                            raycaster.raycastMethodContainer.Add(addMethodtype);
                        }
                        break;
                    case DicAddRemoveType.RemoveRaycastMethod:
                        if (raycaster.raycastMode == guideLineViewMoel.CurrentMode)
                        {
                            SRRaycastMethodMode removeMethodtype = (SRRaycastMethodMode)Enum.Parse(typeof(SRRaycastMethodMode), guideLineViewMoel.CurrentMethod);
                            raycaster.raycastMethodContainer.Remove(removeMethodtype);
                        }
                        break;
                    case DicAddRemoveType.RemoveModelMethod:
                        if (raycaster.raycastMode == guideLineViewMoel.CurrentMode)
                        {
                            raycaster.raycastMethodContainer.RemoveAll();
                        }
                        break;

                    case DicAddRemoveType.RemoveAll:
                        raycaster.raycastMethodContainer.RemoveAll();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 射线线条显示改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnLineShowChange(object sender, ValueChangedEventArgs e)
        {
            bool isShow = (bool)e.NewValue;
            if (raycaster != null && lineRenderer != null)
            {
                lineRenderer.enabled = isShow;
            }
        }

        /// <summary>
        /// 射线方式的层阈值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLayMaskChange(object sender, ValueChangedEventArgs e)
        {
            // Only methods already in the container get the new mask; methods added later take
            // LayMask in AddMethodToContainer.
            LayerMask layerMask = (LayerMask)e.NewValue;
            if (raycaster != null)
            {
                int len = raycaster.raycastMethodContainer.raycastMethod.Count;
                for (int i = 0; i < len; i++)
                {
                    raycaster.raycastMethodContainer.raycastMethod[i].eventMask = layerMask;
                }
            }
        }

        private void OnVelocityChange(object sender, ValueChangedEventArgs e)
        {
            float newValue = (float)e.NewValue;
            if (raycaster != null)
            {
                raycaster.velocity = newValue;
            }
        }

        private void OnGravityChange(object sender, ValueChangedEventArgs e)
        {
            Vector3 newValue = (Vector3)e.NewValue;
            if (raycaster != null)
            {
                raycaster.gravity = newValue;
            }
        }

        private void OnLineColorChange(object sender, ValueChangedEventArgs e)
        {
            Color newValue = (Color)e.NewValue;
            if (lineRenderer != null)
            {
                // The same color is used at both ends, so the line is one solid color.
                lineRenderer.SetColors(newValue, newValue);
            }
        }

        private void OnLineWidthChange(object sender, ValueChangedEventArgs e)
        {
            float newValue = (float)e.NewValue;
            if (lineRenderer != null)
            {
                lineRenderer.startWidth = newValue;
                lineRenderer.endWidth = newValue;
            }
        }

        private void OnRaycastEnableChange(object sender, ValueChangedEventArgs e)
        {
            bool valueBool = (bool)e.NewValue;
            if (raycaster != null)
            {
                raycaster.enabled = valueBool;
            }
        }
        #endregion

        private void update()
        {
            // Order matters: resources must exist before drawing, and LineView reads the result
            // DrawGuideLine just stored.
            LoadRayResource(guideLineViewMoel.GamePadObj, guideLineViewMoel.LineEnable);
            DrawGuideLine();
            LineView();
        }


        /// <summary>
        /// The material is set up only when the pad has no LineRenderer yet; the raycaster is set up
        /// whenever it is still missing.
        /// </summary>
        public void LoadRayResource(GameObject gamePad, bool enable)
        {
            if (gamePad == null)
            {
                return;
            }
            // The LineRenderer is looked up on every call. If the pad already has one, only a
            // missing raycaster is created. Otherwise a renderer is added, configured from the
            // view model, and given a raycaster and a loaded material.
            lineRenderer = gamePad.GetComponent<LineRenderer>();
            if (lineRenderer != null && raycaster == null)
            {
                RaycastInit();
            }
            if (lineRenderer == null)
            {
                lineRenderer = gamePad.AddComponent<LineRenderer>();

                lineRenderer.startWidth = guideLineViewMoel.LineWidth;
                lineRenderer.endWidth = guideLineViewMoel.LineWidth;
                lineRenderer.enabled = guideLineViewMoel.LineEnable;
                lineRenderer.SetColors(guideLineViewMoel.LineColor, guideLineViewMoel.LineColor);

                //射线一定路线显示
                RaycastInit();
                // The material load sits inside the shader callback so the shader is at hand when
                // it is assigned to the material.
                SRAssetBoundleLoader.Instance.LoadAssetBundle<Shader>(Path.Combine(SRVLInputManager.ResdicPath, "SRInputDeviceLib/CommonPart/Additive.assetbundle"), (shader) => {
                    SRAssetBoundleLoader.Instance.LoadAssetBundle<Material>(Path.Combine(SRVLInputManager.ResdicPath, "SRInputDeviceLib/CommonPart/jlx_shexian_01.assetbundle"), (_material) => {
                        _material.shader = shader;
                        _material.SetColor("Tint Color", new Color(71f, 255f, 255f, 139f));
                        lineRenderer.GetComponent<LineRenderer>().material = _material;
                    });
                });
                
            }
        }

        private void RaycastInit()
        {
            //射线初始化
            int index = SRVLInputManager.GetPadIndex(guideLineViewMoel.GamePadObj.transform);
            // Manual mode means the raycaster is driven from here rather than on its own (the pad's,
            // else one added to it).
            IMinoLixGamePad pad = SRVLInputManager.GetGamePad(index);
            raycaster = pad.Raycaster(SRRaycastMode.Manual) ?? pad.AddRaycaster(SRRaycastMode.Manual);
            // Init runs before the containers are filled. Then the generator and methods for the
            // current mode are added and the physics values and mode are copied from the view
            // model.
            raycaster.Init();
            raycaster.segmentContainer.Add(guideLineViewMoel.RaycastMode);
            AddMethodToContainer(guideLineViewMoel.RaycastMode);
            raycaster.velocity = guideLineViewMoel.Velocity;
            raycaster.gravity = guideLineViewMoel.Gravity;
            raycaster.raycastMode = guideLineViewMoel.RaycastMode;
        }

        /// <summary>
        /// Adds the methods the RaycastMethod dictionary lists for the mode and gives each one the
        /// view model's LayMask. If there is no entry the container is left as it is. The
        /// raycaster's enabled flag is synced from RaycastEnable either way.
        /// </summary>
        private void AddMethodToContainer(SRRaySegmentGeneratorMode mode)
        {
            if (guideLineViewMoel.RaycastMethod.ContainsKey(mode))
            {
                List<SRRaycastMethodMode> list = guideLineViewMoel.RaycastMethod[guideLineViewMoel.RaycastMode];
                for (int i = 0; i < list.Count; i++)
                {
                    raycaster.raycastMethodContainer.Add(guideLineViewMoel.RaycastMethod[guideLineViewMoel.RaycastMode][i]);
                    raycaster.raycastMethodContainer.raycastMethod[i].eventMask = guideLineViewMoel.LayMask;
                }
            }
            raycaster.enabled = guideLineViewMoel.RaycastEnable;
        }

        /// <summary>
        /// Casts once per call, stores the first result in the view model, then writes the line
        /// points in the LineRenderer's local space. It returns early and hides the line when
        /// LineShowOnHit is set and nothing was hit, or when the raycaster is disabled. It also
        /// returns early, leaving the line as it was, when there is no generator or fewer than two
        /// hit points.
        /// </summary>
        public void DrawGuideLine()
        {
            if (lineRenderer == null || raycaster == null)
                return;

            if (modeChange)
            {
                AddMethodToContainer(guideLineViewMoel.RaycastMode);
                modeChange = false;
            }
            raycaster.Raycast(Vector3.zero);
            result = raycaster.FirstRaycastResult();
            guideLineViewMoel.ResultCast = result;
            if (guideLineViewMoel.LineShowOnHit && !result.isValid)
            {
                lineRenderer.enabled = false;
                return;
            }
            if (raycaster.segmentContainer.generators.Count < 1)
            {
                return;
            }

            if (!raycaster.enabled)
            {
                lineRenderer.enabled = false;
                return;
            }

            List<Vector3> hits = raycaster.HitPoints;
            int count = hits.Count;
            if (count < 2)
            {
                return;
            }
            lineRenderer.enabled = guideLineViewMoel.LineEnable;
            // Because world space is off, every point below is converted with
            // InverseTransformPoint into the renderer's local space.
            lineRenderer.useWorldSpace = false;

            Vector3 start = hits[0];
            Vector3 last = hits[count - 1];
            if (raycaster.raycastMode == SRRaySegmentGeneratorMode.SingleSegment)
            {
                // A single segment is drawn straight, using only the first and last hit points.
                lineRenderer.positionCount = 2;
                lineRenderer.SetPosition(0, lineRenderer.transform.InverseTransformPoint(start));
                lineRenderer.SetPosition(1, lineRenderer.transform.InverseTransformPoint(last));
            }
            else
            {
                // basis vectors, n - up, d - direction, b - binormal
                Vector3 n = guideLineViewMoel.Gravity;

                Vector3 d = last - start;
                Vector3 b = default(Vector3);
                // OrthoNormalize makes n a unit vector along gravity. It makes d a unit vector
                // perpendicular to n in the plane of gravity and start-to-last, and b the unit
                // normal to both.
                Vector3.OrthoNormalize(ref n, ref d, ref b);

                // The first segment is projected into the n-d plane, and An is its slope, rise
                // along n per unit along d, which the parabola keeps at x = 0.
                Vector3 Vo = Vector3.ProjectOnPlane(hits[1] - hits[0], b);
                float Vd = Vector3.Dot(Vo, d);
                float An = Vector3.Dot(Vo, n) / Vd;

                Vector3 p = last - start;
                // pd is the distance from start to last along d, and pn is the offset along n.
                float pd = Vector3.Dot(p, d);
                float pn = Vector3.Dot(p, n);

                float lineSegmentLength = Mathf.Max(guideLineViewMoel.SegmentLength, MIN_SEGMENT_LENGTH);
                // Example: pd = 1.05 with a spacing of 0.1 gives ceil(10.5) = 11 segments and 12
                // points. Interior points fall at x = 0.1 to 1.0 and the last point sits on the
                // final hit.
                int segment = Mathf.Max(Mathf.CeilToInt(pd / lineSegmentLength), 0);


                // a is chosen so that y(pd) = pn for y = a x² + An x. For example, pd = 2, pn = -1
                // and An = 0.5 give a = (-1 - 1) / 4 = -0.5, and y(2) = -2 + 1 = -1.
                float a = (pn - An * pd) / (pd * pd);

                lineRenderer.positionCount = segment + 1;
                lineRenderer.SetPosition(0, lineRenderer.transform.InverseTransformPoint(start));

                for (int i = 1; i < segment; i++)
                {
                    // Interior points are evenly spaced along d and lifted along n by the
                    // parabola.
                    float x = i * lineSegmentLength;
                    float y = a * x * x + An * x;
                    lineRenderer.SetPosition(i, lineRenderer.transform.InverseTransformPoint(d * x + n * y + start));
                }

                // The last point is pinned to the final hit, so the last step can be shorter than
                // the spacing. When segment is 0 this overwrites the start point.
                lineRenderer.SetPosition(segment, lineRenderer.transform.InverseTransformPoint(last));
            }
        }

        /// <summary>
        /// Colors the line and sets FirstHitPoint from the hit object's layer, where a mask of -1
        /// means that mask is not used. With only a target mask, a target hit gets the normal color
        /// and a point; anything else gets the barrier color and null. With only a barrier mask, a
        /// barrier hit gets the barrier color and null; anything else gets the normal color and a
        /// point. With both masks, a valid hit in neither mask changes nothing, and no hit hides
        /// the line.
        /// </summary>
        private void LineView()
        {
            if (lineRenderer == null || !raycaster.enabled)
                return;
            if (guideLineViewMoel.BarrierLineMask == -1 && guideLineViewMoel.TargetLayerMask == -1)
            {
                lineRenderer.SetColors(guideLineViewMoel.LineColor, guideLineViewMoel.LineColor);
                guideLineViewMoel.FirstHitPoint = result.worldPosition;
                HitPointHandle();
            }
            else
            {
                if (guideLineViewMoel.BarrierLineMask == -1)
                {
                    if (result.isValid)
                    {
                        // The layer is turned into its bit, so layer 8 gives 256, and hitLayer ==
                        // (mask & hitLayer) then tests whether that bit is set in the mask.
                        LayerMask hitLayer = 1 << result.gameObject.layer;
                        if (hitLayer == (guideLineViewMoel.TargetLayerMask & hitLayer))
                        {
                            lineRenderer.SetColors(guideLineViewMoel.LineColor, guideLineViewMoel.LineColor);
                            guideLineViewMoel.FirstHitPoint = result.worldPosition;
                            return;
                        }
                    }
                    lineRenderer.SetColors(guideLineViewMoel.BarrierLineColor, guideLineViewMoel.BarrierLineColor);
                    guideLineViewMoel.FirstHitPoint = null;
                    HitPointHandle();
                }
                else if (guideLineViewMoel.TargetLayerMask == -1)
                {
                    if (result.isValid)
                    {
                        LayerMask hitLayer = 1 << result.gameObject.layer;
                        if (hitLayer == (hitLayer & guideLineViewMoel.BarrierLineMask))
                        {
                            lineRenderer.SetColors(guideLineViewMoel.BarrierLineColor, guideLineViewMoel.BarrierLineColor);
                            guideLineViewMoel.FirstHitPoint = null;
                            return;
                        }
                    }
                    lineRenderer.SetColors(guideLineViewMoel.LineColor, guideLineViewMoel.LineColor);
                    guideLineViewMoel.FirstHitPoint = result.worldPosition;
                    HitPointHandle();
                }
                else
                {
                    if (result.isValid)
                    {
                        LayerMask hitLayer = 1 << result.gameObject.layer;
                        LayerMask thisMask = hitLayer & guideLineViewMoel.BarrierLineMask;
                        LayerMask targetMask = guideLineViewMoel.TargetLayerMask & hitLayer;
                        // A layer in both masks cannot be resolved, so the error is logged and the
                        // line keeps its previous color and hit point.
                        if (thisMask == hitLayer && targetMask == hitLayer)
                        {
                            Debug.LogError("The target layer is the same as the obstacle");
                            return;
                        }
                        else
                        {
                            if (thisMask == hitLayer)
                            {
                                lineRenderer.SetColors(guideLineViewMoel.BarrierLineColor, guideLineViewMoel.BarrierLineColor);
                                guideLineViewMoel.FirstHitPoint = null;
                                return;
                            }
                            else if (targetMask == hitLayer)
                            {
                                lineRenderer.SetColors(guideLineViewMoel.LineColor, guideLineViewMoel.LineColor);
                                guideLineViewMoel.FirstHitPoint = result.worldPosition;
                                HitPointHandle();
                                return;
                            }
                        }
                    }
                    else
                    {
                        lineRenderer.enabled = false;
                        guideLineViewMoel.FirstHitPoint = null;
                    }
                }
            }
        }

        /// <summary>
        /// With PointLabel on and a valid hit, FirstHitPoint is kept only when the hit lies inside
        /// Bound and is set to null otherwise.
        /// </summary>
        private void HitPointHandle()
        {
            if (guideLineViewMoel.PointLabel && result.isValid)
            {
                if (!guideLineViewMoel.Bound.Contains(result.worldPosition))
                    guideLineViewMoel.FirstHitPoint = null;
            }
        }
    }
}
