/*
 * A static entry point that forwards canvas-target and raycast calls to managers resolved from the
 * dependency injection container and then cached. When the target manager resolves to null,
 * queries return null or false and commands do nothing. The renderer manager is initialised once,
 * right after its first resolution, and later reads reuse it.
 */
using Autofac;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SRInputDeviceLib
{
	public class SRRaycastFacade
	{
		private static ISRCanvasRaycastTargetManager s_targetMnager;

		private static ISRRangeRaycastGameObjectmanager s_objectManager;

		private static ISRCanvasRaycastTargetManager TargetMnager
		{
			get
			{
				// The ?? operator stores only a non-null result, so a null resolution is tried
				// again on every access.
				return s_targetMnager ?? (s_targetMnager = DependencyInjection.Container.Resolve<ISRCanvasRaycastTargetManager>());
			}
		}

		public static ISRRangeRaycastGameObjectmanager RendererManager
		{
			get
			{
				if (s_objectManager == null)
				{
					s_objectManager = DependencyInjection.Container.Resolve<ISRRangeRaycastGameObjectmanager>();
					// init runs only on the read that first resolves the manager.
					s_objectManager.init();
				}
				return s_objectManager;
			}
		}

		public static List<ISRCanvasRaycastTarget> cancasTargets
		{
			get
			{
				if (TargetMnager != null)
				{
					return TargetMnager.canvasTargets;
				}
				return null;
			}
		}

		public static List<ISRCanvasRaycastTarget> validcanvases
		{
			get
			{
				if (TargetMnager != null)
				{
					return TargetMnager.validcanvases;
				}
				return null;
			}
		}

		public static ISRCanvasRaycastTarget AddTarget(Canvas canvas)
		{
			if (TargetMnager != null)
			{
				return TargetMnager.AddTarget(canvas);
			}
			return null;
		}

		/// <summary>
		/// AddTarget and AddTargetCom forward to separate manager methods.
		/// SRPointer3DGraphicRaycaster.Awake uses AddTargetCom.
		/// </summary>
		public static ISRCanvasRaycastTarget AddTargetCom(Canvas canvas)
		{
			if (TargetMnager != null)
			{
				return TargetMnager.AddTargetCom(canvas);
			}
			return null;
		}

		public static bool RemoveTarget(ISRCanvasRaycastTarget obj)
		{
			if (TargetMnager != null)
			{
				return TargetMnager.RemoveTarget(obj);
			}
			return false;
		}

		public static bool RemoveTarget(Canvas canvas)
		{
			if (TargetMnager != null)
			{
				return TargetMnager.RemoveTarget(canvas);
			}
			return false;
		}

		public static void Process()
		{
			if (TargetMnager != null)
			{
				TargetMnager.Process();
			}
		}

		/// <summary>
		/// This overload takes a world-space ray and a maximum distance.
		/// </summary>
		public static void Raycast(Canvas canvas, bool ignoreReversedGraphics, Ray ray, float distance, ISRRaycaster raycaster, List<RaycastResult> raycastResults)
		{
			if (TargetMnager != null)
			{
				TargetMnager.Raycast(canvas, ignoreReversedGraphics, ray, distance, raycaster, raycastResults);
			}
		}

		/// <summary>
		/// This overload takes a screen position plus blocking objects and a blocking mask, instead
		/// of a ray and distance.
		/// </summary>
		public static void Raycast(Canvas canvas, bool ignoreReversedGraphics, Vector2 position, ISRRaycaster raycaster, BlockingObjects blockingObjects, LayerMask blockingMask, List<RaycastResult> resultAppendList)
		{
			if (TargetMnager != null)
			{
				TargetMnager.Raycast(canvas, ignoreReversedGraphics, position, raycaster, blockingObjects, blockingMask, resultAppendList);
			}
		}
	}
}
