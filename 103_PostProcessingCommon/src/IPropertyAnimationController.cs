/*
 * Contract for animating a list of PostProcessingProperty values: Init takes the properties and an
 * end action, and Run applies a given percent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PostProcessing.Common
{
	public interface IPropertyAnimationController
	{
		bool IsEnable { get; set; }

        void Init(IList<PostProcessingProperty> propertyList, Action endAction);

        void Updata();

        void OnDisable();

        void OnEnable();

        void Run(float percent);
	}
}
