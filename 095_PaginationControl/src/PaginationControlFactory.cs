/*
 * Builds pagination controls. Create makes a fresh template with PaginationCreator and hands it to
 * Mount. Mount resolves the button and text factories from the container and turns the left and
 * right children into button controls. It then attaches and initializes a PaginationControl and
 * stores both button controls on it, so they are in place before that control's OnStart.
 */
using Autofac;
using Common;
using Common._3dpControl;
using MeldeLor.UI;
using System;
using Tomato.Exceptions;
using UnityEngine;
using ButtonControl;
using UICommon._3dpControl;
using NAssetsDatabase;

namespace PaginationControl {
    [Register(typeof(IControlFactory), "PaginationControl")]
    class PaginationControlFactory : IControlFactory {
        private IControlFactory _btnFactory;
        private IControlFactory _txtFactory;
        public IControl Create() {
            PaginationCreator creator = new PaginationCreator();
            GameObject controlTemplate = creator.Create();
            return Mount(controlTemplate);
        }
        public IControl Mount(GameObject controlTemplate) {
            if (controlTemplate == null)
                throw new ArgumentNullException("controlTemplate");

            // Resolved on every Mount and throws NotFoundComponentException if either keyed
            // factory resolves to null.
            InitFactory();
            GameObject preBtn = PaginationUtils.GetLeftBtn(controlTemplate);
            GameObject nxtBtn = PaginationUtils.GetRightBtn(controlTemplate);

            _btnFactory.Mount(preBtn);
            _btnFactory.Mount(nxtBtn);

            PaginationControl control = controlTemplate.AddComponentAndInitialize<PaginationControl>();

            // Reads the ButtonControl components on the two buttons the button factory has just
            // mounted.
            control.BtnPre = preBtn.GetComponent<ButtonControl.ButtonControl>();
            control.BtnNxt = nxtBtn.GetComponent<ButtonControl.ButtonControl>();
            return control;
        }

        void InitFactory() {
            var container = DependencyInjection.Container;

            _btnFactory = container.ResolveKeyed<IControlFactory>("ButtonControl");
            if (_btnFactory == null)
                throw new NotFoundComponentException("_btnFactory");

            _txtFactory = container.ResolveKeyed<IControlFactory>("UnityText");
            if (_txtFactory == null)
                throw new NotFoundComponentException("_txtFactory");
        }
    }
}
