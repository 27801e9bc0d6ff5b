/*
 * Builds and edits a grid of UI objects under a TableView, keeping TableView.TableDatas as a
 * parallel model of what is on screen. A root object with a VerticalLayoutGroup holds one object
 * per row, each with a HorizontalLayoutGroup, and each row holds one cell object per column. Each
 * row has one TableDatas entry whose childItemlist holds that row's cells in column order.
 * GenerateTable builds the grid from scratch. The append, insert and remove methods then change it
 * in place and keep the RowNum and ColumnNum counters in step.
 */
namespace MeldeLor.UI
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class TableViewManager
    {
        private TableView _tableView;

        public TableViewManager(TableView tableView)
        {
            _tableView = tableView;
        }

        /// <summary>
        /// 初始化前台界面
        /// </summary>
        /// <param name="rowNum">行数</param>
        /// <param name="columnNum">列数</param>
        public void GenerateTable(int rowNum, int columnNum)
        {
            // Zero is accepted: zero rows leaves an empty root, and zero columns gives rows with
            // no cells.
            if (columnNum < 0 || rowNum < 0)
                throw new ArgumentException("行或列不能小于零");

            _tableView.TableDatas.Clear();
            // The root is looked up and then replaced by DestroyChildItem, which destroys every
            // old row and cell with it, so the screen matches the TableDatas list cleared just
            // above.
            _tableView.root = _tableView.transform.GetComponentInChildren<VerticalLayoutGroup>().transform;
            DestroyChildItem(_tableView.root.transform);
            _tableView.root.GetComponent<VerticalLayoutGroup>().spacing = _tableView.RowSpacing;
            // RowNum and ColumnNum are not set here, yet AppendRow uses RowNum as the new row's
            // index and ColumnNum as its cell count, so callers must keep those counters equal to
            // the sizes passed in.
            CreatRowAndColumn(rowNum, columnNum);

        }
        /// <summary>
        /// 初始化行和列的个数
        /// </summary>
        /// <param name="rowNum">行数</param>
        /// <param name="columnNum">列数</param>
        private void CreatRowAndColumn(int rowNum, int columnNum)
        {
            // For example, rowNum 2 and columnNum 3 give two row objects, each with three cells,
            // and two TableDatas entries of three ItemData each.
            for (int i = 0; i < rowNum; i++)
            {
                var rowGameObject = CreateRowItem();
                rowGameObject.GetComponent<HorizontalLayoutGroup>().spacing = _tableView.ColumnSpacing;

                var tableData = new TableViewData { RowItem = rowGameObject };

                _tableView.TableDatas.Add(tableData);
                if (columnNum > 0)
                {
                    for (int j = 0; j < columnNum; j++)
                    {
                        //创建
                        var gameObjectTmp = CreateChildItem();
                        gameObjectTmp.transform.SetParent(rowGameObject.transform);

                        var itemData = new ItemData { childItem = gameObjectTmp };

                        // Index i is the entry added just above, because the list was cleared
                        // before the loop began.
                        _tableView.TableDatas[i].childItemlist.Add(itemData);
                    }
                }

            }
        }
        /// <summary>
        /// 添加行
        /// </summary>
        public void AppendRow()
        {
            var rowGameObject = CreateRowItem();
            rowGameObject.GetComponent<HorizontalLayoutGroup>().spacing = _tableView.ColumnSpacing;

            var tableData = new TableViewData { RowItem = rowGameObject };

            _tableView.TableDatas.Add(tableData);
            // The row entry is already at the end of TableDatas, so passing RowNum as its index is
            // correct only while RowNum equals the old row count.
            CreateRowChildItem(rowGameObject.transform, _tableView.RowNum);
            _tableView.RowNum++;
        }
        /// <summary>
        /// 创建某行下列的个数
        /// </summary>
        private void CreateRowChildItem(Transform parent, int index)
        {
            if (parent == null)
                throw new ArgumentNullException("parent");

            // Every new row gets ColumnNum cells, so it matches the width of the existing rows.
            for (int i = 0; i < _tableView.ColumnNum; i++)
            {
                //创建
                var gameObjectTmp = CreateChildItem();
                gameObjectTmp.transform.SetParent(parent);

                var itemData = new ItemData { childItem = gameObjectTmp };

                _tableView.TableDatas[index].childItemlist.Add(itemData);
            }
        }
        /// <summary>
        /// 添加列
        /// </summary>
        public void AppendColumn()
        {
            // Adds one cell to the end of every row's object and list, so all rows stay the same
            // width.
            for (int i = 0; i < _tableView.TableDatas.Count; i++)
            {
                //创建
                var gameObjectTmp = CreateChildItem();
                gameObjectTmp.transform.SetParent(_tableView.TableDatas[i].RowItem.transform);

                var itemData = new ItemData { childItem = gameObjectTmp };

                _tableView.TableDatas[i].childItemlist.Add(itemData);
            }
            _tableView.ColumnNum++;
        }
        /// <summary>
        /// 从指定列开始插入
        /// </summary>
        /// <param name="index">从index插入列</param>
        public void InsertColumn(int index)
        {
            // An index equal to ColumnNum is allowed and places the new column after the last one.
            if (index < 0 || index > _tableView.ColumnNum)
                throw new ArgumentException("Index out of range!");

            for (int i = 0; i < _tableView.TableDatas.Count; i++)
            {
                //创建
                var gameObjectTmp = CreateChildItem();
                gameObjectTmp.transform.SetParent(_tableView.TableDatas[i].RowItem.transform);

                var itemData = new ItemData { childItem = gameObjectTmp };

                _tableView.TableDatas[i].childItemlist.Insert(index, itemData);
                // SetParent put the new cell last among its siblings, and the horizontal layout
                // arranges cells by sibling order, so every cell is renumbered to its list
                // position. For example, with columns a, b, c and index 1, the order becomes a,
                // new, b, c at siblings 0 to 3.
                for (int j = 0; j < _tableView.TableDatas[i].childItemlist.Count; j++)
                {
                    _tableView.TableDatas[i].childItemlist[j].childItem.transform.SetSiblingIndex(j);
                }
            }
            _tableView.ColumnNum++;
        }
        /// <summary>
        /// 从指定行开始插入
        /// </summary>
        /// <param name="index">从index插入行</param>
        public void InsertRow(int index)
        {
            if (index < 0 || index > _tableView.TableDatas.Count)
                throw new ArgumentException("Index out of range!");

            var rowGameObject = CreateRowItem();
            var tableData = new TableViewData { RowItem = rowGameObject };

            // The entry is inserted before the cells are created because CreateRowChildItem finds
            // the row's list through this index.
            _tableView.TableDatas.Insert(index, tableData);

            CreateRowChildItem(rowGameObject.transform, index);

            // The new row was added as the root's last child, so all rows are renumbered to match
            // their TableDatas order, which the vertical layout follows.
            for (int i = 0; i < _tableView.TableDatas.Count; i++)
            {
                _tableView.TableDatas[i].RowItem.transform.SetSiblingIndex(i);
            }
            _tableView.RowNum++;
        }
        /// <summary>
        ///  从指定行开始删除
        /// </summary>
        /// <param name="index">删除第index行</param>
        public void RemoveAtRow(int index)
        {
            // On a bad index RowNum is set to 0 before the exception is thrown.
            if (index < 0 || index > _tableView.RowNum)
            {
                _tableView.RowNum = 0;
                throw new ArgumentException("Index out of range!");
            }
            // Destroying the row object also destroys every cell beneath it, so only the row entry
            // has to be removed from the model.
            UnityEngine.Object.DestroyImmediate(_tableView.TableDatas[index].RowItem);
            _tableView.TableDatas.RemoveAt(index);

            _tableView.RowNum--;

            // When there are no columns left, the counters and TableDatas are reset as well.
            if (_tableView.ColumnNum <= 0)
            {
                IniStatus();
            }
        }
        /// <summary>
        ///  从指定列开始删除列
        /// </summary>
        /// <param name="index">删除第index列</param>
        public void RemoveAtColumn(int index)
        {
            if (index < 0 || index > _tableView.ColumnNum)
            {
                _tableView.ColumnNum = 0;
                throw new ArgumentException("Index out of range!");
            }
            // Removes the cell at this column from every row, destroying its object and its
            // ItemData together.
            for (int i = 0; i < _tableView.TableDatas.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(_tableView.TableDatas[i].childItemlist[index].childItem);
                _tableView.TableDatas[i].childItemlist.RemoveAt(index);
            }
            _tableView.ColumnNum--;

            // Removing the last column clears the model and replaces the root, which removes the
            // now-empty row objects from the screen.
            if (_tableView.ColumnNum <= 0)
            {
                IniStatus();
                _tableView.root = _tableView.transform.GetComponentInChildren<VerticalLayoutGroup>().transform;
                DestroyChildItem(_tableView.root.transform);
            }
        }
        /// <summary>
        /// Resets the counters and the model only; no scene objects are destroyed here.
        /// </summary>
        private void IniStatus()
        {
            _tableView.ColumnNum = 0;
            _tableView.RowNum = 0;
            _tableView.TableDatas.Clear();
        }
        /// <summary>
        /// 字表删除
        /// </summary>
        private void DestroyChildItem(Transform t)
        {
            // DestroyImmediate is used instead of Destroy because Destroy waits until the end of
            // the frame, and the later root lookups through GetComponentInChildren would still
            // find the old root.
            UnityEngine.Object.DestroyImmediate(t.gameObject);
            GameObject gameObject = new GameObject("Root");
            // Adding the layout group brings a RectTransform with it, which the GetComponent call
            // below relies on.
            gameObject.AddComponent<VerticalLayoutGroup>().spacing = _tableView.RowSpacing;
            gameObject.transform.SetParent(_tableView.transform);
            gameObject.transform.localPosition = Vector2.zero;
            var rect = gameObject.GetComponent<RectTransform>();
            SetFullStretch(rect);
            _tableView.root = gameObject.transform;
        }
        private void SetFullStretch(RectTransform rt)
        {
            // Anchors at the parent's corners with zero offsets make the rect exactly fill its
            // parent.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMax = Vector2.zero;
            rt.offsetMin = Vector2.zero;
        }
        /// <summary>
        /// 创建行对象
        /// </summary>
        private GameObject CreateRowItem()
        {
            // The root is looked up again each time because DestroyChildItem may have replaced it
            // since the last call.
            _tableView.root = _tableView.transform.GetComponentInChildren<VerticalLayoutGroup>().transform;
            GameObject gameObject = new GameObject("RowItem");
            gameObject.transform.SetParent(_tableView.root);
            gameObject.AddComponent<HorizontalLayoutGroup>().spacing = _tableView.ColumnSpacing;

            return gameObject;
        }
        private GameObject CreateChildItem()
        {
            // Returns an unparented cell with an Image; the caller attaches it to a row with
            // SetParent.
            GameObject gameObject = new GameObject("ChildItem");
            gameObject.AddComponent<LayoutElement>();
            gameObject.AddComponent<Image>();

            RectTransform rect = gameObject.GetComponent<RectTransform>();
            SetFullStretch(rect);

            return gameObject;
        }
    }
}
