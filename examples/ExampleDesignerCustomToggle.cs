using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using UICommon._3dpControl;
using UnityEngine;

namespace Examples
{
    // 069's CustomToggleControl is the base of 053's radio and 105's group, which are not built: for
    // "ExampleDesigner CustomToggleControl" this does their factory's part on a custom toggle (093's CheckboxCreator): its
    // "Image" child mounted as an ImageControl (078), the object as a UnityToggle (056), then the control added, which
    // takes those parts and the CustomToggle in OnAwake.
    [Register(typeof(IControlFactory), "CustomToggleControl")]
    internal class ExampleCustomToggleFactory : IControlFactory
    {
        public IControl Create()
        {
            return Mount(new CheckboxCreator().Create());
        }

        public IControl Mount(GameObject controlTemplate)
        {
            controlTemplate.transform.Find("Image").gameObject.Mount("ImageControl");
            controlTemplate.Mount("UnityToggle");
            return controlTemplate.AddComponentAndInitialize<CustomToggleControl.CustomToggleControl>();
        }
    }
}
