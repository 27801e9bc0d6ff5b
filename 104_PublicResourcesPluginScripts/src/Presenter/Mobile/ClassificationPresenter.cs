/*
 * Shows one classification page as a stack of book groups. SetData(ClassifyInfo) stores the
 * category, sets the title and requests its child classifications. The callback clears the view
 * and spawns one book group per child, using the child's layout. It attaches the matching group
 * component and passes the child on, so each group loads its own books. OpenDetailSearch opens a
 * search limited to this category's ID.
 */
using UnityEngine;
using PublicResourcesPlugin.Scripts.Interface.Mobile;
using PublicResourcesPlugin.Scripts.Common.Mobile;
using System.Collections.Generic;
using PublicResourcesPlugin.Scripts.Common;
using PublicResourcesPlugin.Scripts.Enum;
using PublicResourcesPlugin.Scripts.View.Mobile.BookGroup;
using NDPluginsKit.UISystem;
using PublicResourcesPlugin.Scripts.Model;
using PublicResourcesPlugin.Scripts.View.Mobile;

namespace PublicResourcesPlugin.Scripts.Presenter.Mobile
{
	public class ClassificationPresenter
	{
        private IClassification iClassification;
        private GameObject mGoClassification;
        private ClassifyInfo classifyInfo;

        public ClassificationPresenter(IClassification iClassification, GameObject mGoClassification)
        {
            this.iClassification = iClassification;
            this.mGoClassification = mGoClassification;
        }

        public void SetData(ClassifyInfo classifyInfo)
        {
            // classifyInfo is dereferenced without a null check, so callers must pass a real
            // category.
            this.classifyInfo = classifyInfo;
            this.iClassification.SetName(classifyInfo.name);
            SingleTon<BookRequestApi>.Instance.GetClassifyListById(classifyInfo.ID, AfterGetClassifyList);
        }

        private void AfterGetClassifyList(List<ClassifyInfo> classifyInfos)
        {
            // Clearing before filling replaces any groups from an earlier SetData call.
            iClassification.ClearContent();
            SetData(classifyInfos);
        }

        public void SetData(List<ClassifyInfo> mciList)
        {
            if (mciList == null || mciList.Count <= 0)
            {
                return;
            }

            for (int i=0; i < mciList.Count; i++)
            {
                // The layout number picks the group type; values outside the three cases below get
                // a spawned object with no component.
                BookGroupType type = (BookGroupType)mciList[i].layout;
                GameObject bgGo = iClassification.SpawnBookGroup(type);
                if (bgGo == null)
                {
                    // A null spawn ends the whole loop, so the remaining children are not shown.
                    return;
                }
                switch (type)
                {
                    case BookGroupType.Horizontal:
                        HorizontalBookGroup hbg = bgGo.AddComponent<HorizontalBookGroup>();
                        if (hbg)
                        {
                            hbg.BookGroupPresenter.SetData(mciList[i]);
                        }
                        break;
                    case BookGroupType.Vertical:
                        VerticalBookGroup vbg = bgGo.AddComponent<VerticalBookGroup>();
                        if (vbg)
                        {
                            vbg.BookGroupPresenter.SetData(mciList[i]);
                        }
                        break;
                    case BookGroupType.Grid:
                        GridBookGroup gbg = bgGo.AddComponent<GridBookGroup>();
                        if (gbg)
                        {
                            gbg.BookGroupPresenter.SetData(mciList[i]);
                        }
                        break;
                }
            }
        }

        public void OpenDetailSearch()
        {
            DlgDetailSearch dlg = FrameworkUIManager.GetInstance().OpenWnd<DlgDetailSearch>() as DlgDetailSearch;
            // Uses the category stored by SetData(ClassifyInfo), which must have run first.
            dlg.SetPresenterData(classifyInfo.ID);
        }
    }
}
