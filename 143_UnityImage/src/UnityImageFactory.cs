/*
 * Builds UnityImage controls. Create makes a UGUI image object and passes it to Mount, which adds
 * and initializes the UnityImage component on it.
 */
using Common._3dpControl;
using MeldeLor.UI;
using System;
using UICommon._3dpControl;
using UnityEngine;

namespace UnityImage
{
	/// <summary>
	/// 控件的工厂类
	/// </summary>
	[Autofac.Register(typeof(IControlFactory), "UnityImage")]
	class UnityImageFactory : IControlFactory
	{
		public IControl Create()
		{
			UguiImageCreator creator = new UguiImageCreator();
			GameObject gameObject = creator.Create();
			return Mount(gameObject);
		}

		public IControl Mount(GameObject controlTemplate)
		{
			if(controlTemplate == null)
			{
				// Rejects a null template before any component is added.
				throw new ArgumentNullException("controlTemplate");
			}

			return controlTemplate.AddComponentAndInitialize<UnityImage>();
		}
	}
}
