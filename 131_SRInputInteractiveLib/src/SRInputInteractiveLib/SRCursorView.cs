/*
 * Shows and hides cursors when a cursor view model's CursorType changes. SetViewModel drops
 * earlier bindings, accepts only a SRPerformanceCursorViewModel, and binds its CursorType to
 * OnCursorChange. OnCursorChange looks up the cursor list for the new type and activates or
 * deactivates each listed cursor for the model's hand.
 */
namespace SRInputInteractiveLib
{
    using SRInteractiveBaseLib;
    using Autofac;

    using SRInputPerformanceLib;
    using System.Collections.Generic;

    [RegisterAttribute(typeof(ISRCursorView), "CursorView")]
    class SRCursorView : ISRCursorView
    {
        private SRInteractiveBaseLib.DataBinding dataBinding;
        private SRPerformanceCursorViewModel cursorView;
        /// <summary>
        /// Created on first access, so RemoveViewModel works before any model is set.
        /// </summary>
        public SRInteractiveBaseLib.DataBinding DataBinding
        {
            get
            {
                if (dataBinding == null)
                {
                    dataBinding = new SRInteractiveBaseLib.DataBinding();
                }
                return dataBinding;
            }
        }
        public void RemoveViewModel()
        {
            DataBinding.RemoveAllBindings();
        }
        public void SetViewModel(SRInteractiveBaseLib.BindableBase viewModelue)
        {
            DataBinding.RemoveAllBindings();
            cursorView = viewModelue as SRPerformanceCursorViewModel;
            // A model of another type leaves no bindings at all, because they were removed above.
            if (cursorView == null)
            {
                UnityEngine.Debug.Log("The ViewModel type need SRPerformanceCursorViewModel Or inheritance SRPerformanceCursorViewModel");
                return;
            }
            DataBinding.SetBinding(cursorView, "CursorType", OnCursorChange);

        }

        private void OnCursorChange(object o, SRInteractiveBaseLib.ValueChangedEventArgs e)
        {
            ViewModelCursorType type = (ViewModelCursorType)e.NewValue;
            if (cursorView.ViewCursorDic.ContainsKey(type))
            {
                // Each entry names a cursor key and whether to show it. Entries whose key is
                // missing from Dics are skipped, and a type absent from ViewCursorDic changes
                // nothing.
                List<ActiveCursorInfo> cursorInfos = cursorView.ViewCursorDic[type];
                for (int i = 0; i < cursorInfos.Count; i++)
                {
                    if (cursorView.Dics.ContainsKey(cursorInfos[i].type))
                    {
                        if (cursorInfos[i].bActiveCursor)
                        {
                            CursorUtility.Instance.SetActiveCursor(cursorView.Dics[cursorInfos[i].type], cursorView.HandIndex);
                        }
                        else
                        {
                            CursorUtility.Instance.DisactiveCursor(cursorView.Dics[cursorInfos[i].type], cursorView.HandIndex);
                        }
                    }
                }
            }

        }
    }
}
