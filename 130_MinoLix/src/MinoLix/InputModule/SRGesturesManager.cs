/*
 * Registry of gesture recognizers keyed by SRGestureType that drives all of them from one update
 * call. The table is filled lazily from the Autofac container with five keyed gestures the first
 * time it is read while empty. UpdateGesture first finds an active mutual gesture. It then updates
 * each enabled gesture, sending cancels to competing mutual ones, and accumulates the active types
 * as flags that are reported through GestureChange when they differ from the previous call.
 */
using System;
using System.Collections.Generic;
using Autofac;
using SRInputDeviceLib;
using UnityEngine;

namespace MinoLix.InputModule
{
	[Register(typeof(ISRGesturesManager), "SRGesturesManager")]
	public class SRGesturesManager : ISRGesturesManager
	{
		private Dictionary<SRGestureType, ISRGesture> gestures = new Dictionary<SRGestureType, ISRGesture>();

		public bool EnabledGesture { get; set; } = true;


		public Dictionary<SRGestureType, ISRGesture> Gestures
		{
			get
			{
					// Any read while empty re-resolves the five defaults, including the first read
					// after ClearGesture and the first AddGesture on an empty table.
					if (gestures.Count == 0)
					{

						ISRThreeFingerDragGesture threeFingerDragGesture = Autofac.DependencyInjection.Container.ResolveKeyed<ISRThreeFingerDragGesture>("SRThreeFingerDragGesture");
						gestures.Add(SRGestureType.ISRThreeFingerDragGesture, threeFingerDragGesture);

						ISRTwoFingerDragGesture twoFingerDragGesture = Autofac.DependencyInjection.Container.ResolveKeyed<ISRTwoFingerDragGesture>("SRTwoFingerDragGesture");
						gestures.Add(SRGestureType.ISRTwoFingerDragGesture, twoFingerDragGesture);

						ISRFingerPinchGesture fingerPinchGesture = Autofac.DependencyInjection.Container.ResolveKeyed<ISRFingerPinchGesture>("SRFingerPinchGesture");
						gestures.Add(SRGestureType.ISRFingerPinchGesture, fingerPinchGesture);
						
						ISRFingerCombineGesture fingerCombineGesture = Autofac.DependencyInjection.Container.ResolveKeyed<ISRFingerCombineGesture>("SRFingerCombineGesture");
						gestures.Add(SRGestureType.ISRFingerCombineGesture, fingerCombineGesture);

						ISRSingleGestrure singleGestrure = Autofac.DependencyInjection.Container.ResolveKeyed<ISRSingleGestrure>("SRSingleFingerGesture");
						gestures.Add(SRGestureType.ISRSingleFingerGesture, singleGestrure);
					}
					return gestures;
				
			}
		}

		/// <summary>
		/// Both fields hold active types combined with bitwise OR; the last-call value lets changes
		/// be detected.
		/// </summary>
		private SRGestureType _lastActiveGesture;
		private SRGestureType _activeGesture;

		/// <summary>
		/// 判断当前是否有手势被触发
		/// </summary>
		/// <returns></returns>
		public bool IsGestureActive()
		{
			foreach (var item in Gestures)
			{
				if (item.Value.IsActive)
				{
					return true;
				}
			}

			return false;
		}

		public bool IsGestureSucceed()
		{
			foreach (var item in Gestures)
			{
				if (item.Value.IsSucceed)
				{
					return true;
				}
			}
			return false;

		}



		public SRGestureType CurActiveGesture
		{
			get
			{
				return _activeGesture;
			}
		}

		/// <summary>
		/// 当前响应的手势.包含SRGestureType枚举
		/// </summary>
		public System.Action<SRGestureType> GestureChange { get; set; }

		/// <summary>
		/// 当触摸有变化时，通过该方法更新手势
		/// </summary>
		/// <param name="pointer">触摸落在的物体</param>
		/// <param name="touchList">触摸列表</param>
		public void UpdateGesture(GameObject pointer, ISRFingerList touchList)
		{
			if (!EnabledGesture)
			{
				return;
			}
			SRGestureType mutualType = SRGestureType.None;
			_activeGesture = SRGestureType.None;
			// Only the first active mutual gesture found in enumeration order is taken.
			foreach (var gesture in Gestures)
			{
				//某些手势激活时设置的互斥  需要手势统一管理手势执行的先后顺序
				if (gesture.Value.Mutual && gesture.Value.IsActive)
				{
					mutualType = gesture.Key;
					break;
				}
			}
			foreach (var gesture in Gestures)
			{
				if (!gesture.Value.IsEnabled)
				{
					continue;
				}
				if (gesture.Value.Mutual)
				{
					// While a mutual gesture is active, only that one is updated and the other
					// mutual gestures receive ProcessTouchCancel instead.
					if (mutualType != SRGestureType.None)
					{
						if (gesture.Key == mutualType)
						{
							gesture.Value.OnFingersUpdated(pointer, touchList);
						}
						else
						{
							//非该互斥手势时，取消该手势操作
							gesture.Value.ProcessTouchCancel(touchList);
						}
					}
					else
					{
						// With none active, each mutual gesture is updated in turn; the first one
						// to become active sets mutualType, so mutual gestures later in the same
						// loop are cancelled.
						gesture.Value.OnFingersUpdated(pointer, touchList);
					}
					if (gesture.Value.IsActive)
					{
						mutualType = gesture.Key;
						_activeGesture |= gesture.Key;
						// This can fire more than once per call. Example: starting from None, X
						// becoming active reports X, and Y then becoming active reports X|Y.
						if (_lastActiveGesture != _activeGesture)
						{
							GestureChange?.Invoke(_activeGesture);
						}
					}
				}
				else
				{
					// Non-mutual gestures are always updated and never cancelled by a mutual one.
					gesture.Value.OnFingersUpdated(pointer, touchList);
					if (gesture.Value.IsActive)
					{
						_activeGesture |= gesture.Key;
						if (_lastActiveGesture != _activeGesture)
						{
							GestureChange?.Invoke(_activeGesture);
						}
					}
				}
			}
			_lastActiveGesture = _activeGesture;
		}

		public void ProcessTouchCancel(ISRFingerList touches,bool force=false)
		{
			foreach (var gesture in Gestures)
			{
				if (gesture.Value.IsEnabled)
				{
					gesture.Value.ProcessTouchCancel(touches,force);
				}
			}
		}

		public void AddGesture<T>(SRGestureType gestureType, T component) where T : ISRGesture
		{
			// Null components and types already present are ignored, leaving the existing entry
			// unchanged.
			if (component != null && !Gestures.ContainsKey(gestureType))
			{
				Gestures.Add(gestureType, component);
			}
		}


		/// <summary>
		/// Returns the first entry whose value is a T, or default, which is null for a reference
		/// type.
		/// </summary>
		public T GetGestureByType<T>() where T : ISRGesture
		{

			foreach (var item in Gestures)
			{
				if (item.Value is T)
				{
					return (T)item.Value;
				}
			}


			return default(T);
		}

		public void ClearGesture()
		{
			Gestures.Clear();
		}

	}
}
