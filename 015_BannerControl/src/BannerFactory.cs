/*
 * Builds a banner control by mounting a template GameObject. Create takes a fresh object from
 * BannerCreator and passes it to Mount. Mount finds the Pagination and ThumbView children and
 * mounts each one through the factory registered in the container under that control's key. Only
 * then does it add BannerControl to the template and wire the two child controls into it.
 * Registered under the BannerControl key, so other code can resolve it the same way.
 */
using Autofac;
using Common._3dpControl;
using MeldeLor.UI;
using Tomato.Exceptions;
using UICommon._3dpControl;
using UnityEngine;

namespace BannerControl
{
    [RegisterAttribute(typeof(IControlFactory), "BannerControl")]
    public class BannerFactory : IControlFactory
    {
        public IControl Create()
        {
            var creator = new BannerCreator();
            var bannerInstance = creator.Create();
            return Mount(bannerInstance);
        }

        public IControl Mount(GameObject controlTemplate)
        {
            if (controlTemplate == null)
            {
                throw new System.ArgumentNullException("controlTemplate");
            }

            // Transform.Find returns null when the child is missing, and .gameObject then throws
            // NullReferenceException. Both child names are therefore required.
            var paginationControlTemplate = controlTemplate.transform.Find("Pagination").gameObject;
            var thumbviewControlTemplate = controlTemplate.transform.Find("ThumbView").gameObject;

            // The children are mounted before BannerControl is added, so their controls exist when
            // the banner is wired.
            var paginationControl = MountPagination(paginationControlTemplate);
            var thumbviewControl = MoutThumbviewControl(thumbviewControlTemplate);
            var bannerControl = controlTemplate.AddComponentAndInitialize<BannerControl>();
            // The as casts yield null if the keyed factories return other control types; nothing
            // checks this here.
            bannerControl.PaginationControl = paginationControl as PaginationControl.PaginationControl;
            bannerControl.ThumbviewControl = thumbviewControl as ThumbviewControl;

            return bannerControl;
        }

        private IControl MountPagination(GameObject controlTemplate)
        {
            // This key must match the RegisterAttribute key of the pagination control's factory.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("PaginationControl");
            if (controlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return controlFactory.Mount(controlTemplate);
        }

        private IControl MoutThumbviewControl(GameObject controlTemplate)
        {
            // Resolves ThumbviewFactory, which is registered under this key.
            var controlFactory = DependencyInjection.Container.ResolveKeyed<IControlFactory>("ThumbviewControl");
            if (controlFactory == null)
            {
                throw new NotFoundComponentException("controlFactory");
            }
            return controlFactory.Mount(controlTemplate);
        }
    }


}
