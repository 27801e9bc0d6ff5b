/*
 * Declares a data object that carries a cursor-type-to-string map, plus a bindable view model
 * holding a cursor type, a hand index and two cursor dictionaries. Each view model property writes
 * through SetProperty with a reference to its backing field.
 */
using SRInputInteractiveLib;
using SRInteractiveBaseLib;
using System.Collections.Generic;
using Autofac;
using Tomato;
using LitJson;


namespace SRInputPerformanceLib
{
    #region Vo

    public class SRCursorMigrateData : SRPerformanceMigrateDataBase
    {
        public Dictionary<CursorType, string> dics = new Dictionary<CursorType, string>();
    }


    #endregion

    #region ViewModel
    /// <summary>
    /// Marked as non-singleton, so each resolution gets its own view model.
    /// </summary>
    [Register(Singleton = false)]
    public class SRPerformanceCursorViewModel : BindableBase
    {
        int cursorType;

        public int CursorType
        {
            set
            {
                SetProperty(ref cursorType, value);
            }
            get
            {
                return cursorType;
            }
        }

        int handIndex;
        public int HandIndex
        {
            set
            {
                SetProperty(ref handIndex, value);
            }
            get
            {
                return this.handIndex;
            }
        }
        Dictionary<CursorType, string> dics = new Dictionary<CursorType, string>();
        public Dictionary<CursorType, string> Dics
        {
            set
            {
                // Only replacing the whole dictionary goes through SetProperty; adding or removing
                // entries in place does not pass through this setter.
                SetProperty(ref this.dics, value);
            }
            get
            {
                return dics;
            }
        }

        /// <summary>
        /// Maps each ViewModelCursorType to a list of ActiveCursorInfo; the same setter rule as
        /// Dics applies.
        /// </summary>
        Dictionary<ViewModelCursorType, List<ActiveCursorInfo>> viewCursorDic = new Dictionary<ViewModelCursorType, List<ActiveCursorInfo>>();

        public Dictionary<ViewModelCursorType, List<ActiveCursorInfo>> ViewCursorDic
        {
            set
            {
                SetProperty(ref this.viewCursorDic, value);
            }
            get
            {
                return viewCursorDic;
            }
        }
    }
    #endregion
}
