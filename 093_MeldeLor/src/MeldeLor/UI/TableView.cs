/*
 * A Unity component that stores a table's layout settings and content references as serialized
 * fields: row and column counts, spacing, per-row data, and insert and remove indices. Each field
 * is exposed through a plain property that stores values without validation. The component owns
 * one TableViewManager, created in its constructor with a reference back to the component.
 * InitTableView resets the layout to 2 by 2 with spacing 1, then asks that manager to generate the
 * table.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace MeldeLor.UI
{
    [DisallowMultipleComponent]
    [Serializable]
    public class TableView : MonoBehaviour
    {
        /// <summary>
        /// The manager field is readonly, so this single instance lasts for the component's
        /// lifetime and exists before any Unity message runs.
        /// </summary>
        public TableView()
        {
            _tableViewManager = new TableViewManager(this);
        }
        #region Row, Column TableView
        [SerializeField]
        private int columnNum = 0; //TableView ColumnNum
        [SerializeField]
        private int rowNum = 0; //TableView RowNum
        [SerializeField]
        private float rowSpacing = 0;
        [SerializeField]
        private float columnSpacing = 0;

        public int ColumnNum
        {
            get
            {
                return this.columnNum;
            }
            set
            {
                this.columnNum = value;
            }
        }

        public int RowNum
        {
            get
            {
                return this.rowNum;
            }
            set
            {
                this.rowNum = value;
            }

        }

        /// <summary>
        /// Serialized list of rows; the setter swaps in the given list reference rather than
        /// copying its contents.
        /// </summary>
        [SerializeField]
        private List<TableViewData> tableDatas = new List<TableViewData>();

        public List<TableViewData> TableDatas
        {
            get
            {
                return this.tableDatas;
            }
            set
            {
                this.tableDatas = value;
            }
        }

        public float RowSpacing
        {
            get { return this.rowSpacing; }
            set
            {
                this.rowSpacing = value;
            }
        }
        public float ColumnSpacing
        {
            get { return this.columnSpacing; }
            set
            {
                this.columnSpacing = value;
            }
        }



        #endregion

        #region TableViewManager
        internal Transform root;
        readonly TableViewManager _tableViewManager;
        public TableViewManager TableViewManager
        {
            get { return this._tableViewManager; }

        }

        #endregion
        #region Insert/Remove Index

        /// <summary>
        /// Insert and remove positions are stored unchecked; nothing here keeps them within RowNum
        /// or ColumnNum.
        /// </summary>
        [SerializeField]
        private int insertRowIndex = 0;
        [SerializeField]
        private int insertColumnIndex = 0;
        public int InsertRowIndex
        {
            get { return this.insertRowIndex; }
            set
            {
                this.insertRowIndex = value;
            }
        }
        public int InsertColumnIndex
        {
            get { return this.insertColumnIndex; }
            set
            {
                this.insertColumnIndex = value;
            }
        }

        [SerializeField]
        private int removeRowIndex;
        [SerializeField]
        private int removeColumnIndex;

        public int RemoveRowIndex
        {
            get { return this.removeRowIndex; }
            set
            {
                this.removeRowIndex = value;
            }
        }
        public int RemoveColumnIndex
        {
            get { return this.removeColumnIndex; }
            set
            {
                this.removeColumnIndex = value;
            }
        }

        #endregion

        #region Functions
        /// <summary>
        /// Overwrites any inspector values with a fixed 2 × 2 layout and spacing of 1 before
        /// generating.
        /// </summary>
        public void InitTableView()
        {
            RowNum = 2;
            ColumnNum =2;
            RowSpacing =1 ;
            ColumnSpacing =1;
            this.TableViewManager.GenerateTable(RowNum, ColumnNum);
        }


        #endregion

    }



    /// <summary>
    /// One table row: RowItem holds the row's object and childItemlist its cell entries.
    /// </summary>
    [Serializable]
    public class TableViewData
    {

        [SerializeField]
        public GameObject RowItem;
        [SerializeField]
        public List<ItemData> childItemlist = new List<ItemData>();
    }

    /// <summary>
    /// Serializable wrapper holding one cell's object.
    /// </summary>
    [Serializable]
    public class ItemData
    {
        [SerializeField]
        public GameObject childItem;
    }
}
