using System;
using System.Collections.Generic;
using System.IO;
using HierarchyPlugin.HierarchyPlugin;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Welrazo.MessageHelper;

namespace Examples
{
    // 076's catalogue tree dialog, doing the e-book reader's part (031's CatalogueMgr):
    //   mono out/UnityPlayer.exe --start Examples.Example076 [layout=FILE.json] [ID[@PARENT]=TITLE]...
    // opens HierarchyList through FrameworkUIManager.OpenWnd, sets the select type the reader sets (1) and adds the
    // chapters (default: a small catalogue) through OnAddObjectList, parents before children. It prints every host
    // callback (OnSelectItemAction as the reader's chapter jump, double and right clicks, rename, show/hide, lock, node
    // changes, new roots) and every "Hierarchy_Plugin_*" message broadcast. Each row is named by its node id (the host
    // names the rows the view rents, so that click reaches one row): P=UIRoot/HierarchyList/VLTreeView/TreeView/Viewport/
    // Content/TreeViewGroup(Clone)/Content, then click $P/ID selects, .../ID/LockGroup/unLockIcon locks, .../ID/
    // HideShowGroup/ShowIcon hides, .../ID/ExpandGroup/ExpandIcon folds; key F2 renames the selected row (type into
    // $P/ID/Content/TextContent/ObjectInputField); type UIRoot/HierarchyList/VLTreeView/ToolBar/SearchBar WORD filters.
    // Example076/Save saves the layout to FILE.json (SaveFileConfig) and prints it, Example076/Load loads it back
    // (LoadFileConfig), Example076/Tree prints the tree as the dialog holds it.
    public class Example076 : MonoBehaviour
    {
        static readonly string[] Messages =
        {
            "Hierarchy_Plugin_Select_Item", "Hierarchy_Plugin_Double_Click", "Hierarchy_Plugin_Right_Up_Click",
            "Hierarchy_Plugin_Right_Item_Click", "Hierarchy_Plugin_On_Focus_Item", "Hierarchy_Plugin_On_Pointer_Item",
            "Hierarchy_Plugin_Root_Node_Change"
        };
        static readonly string[] PairMessages =
        {
            "Hierarchy_Plugin_Lock_Item_Click", "Hierarchy_Plugin_Show_Or_Hide_Click", "Hierarchy_Plugin_On_Rename_Item",
            "Hierarchy_Plugin_Node_Change"
        };

        HierarchyList list;
        string layout = "HierarchyLayout.json";
        readonly Dictionary<string, string> titles = new Dictionary<string, string>();

        void Start()
        {
            string[] args = Environment.GetCommandLineArgs();
            int at = Array.IndexOf(args, GetType().FullName);
            var nodes = new List<VLTreeViewDataNode>();
            for (int i = at + 1; i < args.Length; i++)
            {
                if (args[i].StartsWith("layout=")) { layout = args[i].Substring(7); continue; }
                int eq = args[i].IndexOf('=');
                if (eq <= 0) continue;
                string id = args[i].Substring(0, eq), parent = "";
                int atSign = id.IndexOf('@');
                if (atSign > 0) { parent = id.Substring(atSign + 1); id = id.Substring(0, atSign); }
                nodes.Add(Node(id, parent, args[i].Substring(eq + 1)));
            }
            if (nodes.Count == 0)
            {
                nodes.Add(Node("c1", "", "第一章 水"));
                nodes.Add(Node("c1-1", "c1", "第一节 水的性质"));
                nodes.Add(Node("c1-2", "c1", "第二节 水的用途"));
                nodes.Add(Node("c2", "", "第二章 空气"));
                nodes.Add(Node("c3", "", "附录 习题"));
            }

            EventSystem.EnsureCurrent();
            var main = new GameObject("MainCanvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
            main.tag = "MainCanvas";
            var host = new GameObject("Example076", typeof(RectTransform), typeof(Canvas));
            Button("Save", host.transform, -300, () => { list.SaveFileConfig(layout); Console.WriteLine("layout saved to " + layout + ":\n" + File.ReadAllText(layout)); });
            Button("Load", host.transform, -340, () => Console.WriteLine("layout loaded: " + list.LoadFileConfig(layout)));
            Button("Tree", host.transform, -380, PrintTree);
            foreach (string m in Messages)
            {
                string name = m;
                MessageHelper.AddListener<string>(name, id => Console.WriteLine("message " + name + " " + id));
            }
            foreach (string m in PairMessages)
            {
                string name = m;
                MessageHelper.AddListener<string, object>(name, (id, value) => Console.WriteLine("message " + name + " " + id + " " + Show(value)));
            }

            list = FrameworkUIManager.GetInstance().OpenWnd<HierarchyList>() as HierarchyList;
            var view = list.transform.Find("VLTreeView").GetComponent<VLTreeView>();
            var rent = view.OnRentItem;
            view.OnRentItem = item => { rent(item); item.UiDisplay.name = item.Id; };
            list.SetDefaultSelectType(1);
            list.OnSelectItemAction += id => Console.WriteLine("chapter " + id + " " + Title(id));
            list.OnDoubleClickAction = id => Console.WriteLine("double click " + id);
            list.OnRightItemClickAction = id => Console.WriteLine("right click " + id);
            list.OnRenameAction = (id, name) => Console.WriteLine("renamed " + id + " to " + name);
            list.OnShowHideItemClickAction = (id, hide) => Console.WriteLine("hidden " + id + " " + hide);
            list.OnLockItemClickAction = (id, locked) => Console.WriteLine("locked " + id + " " + locked);
            list.NodeChangeAction = (target, ids) => Console.WriteLine("moved " + string.Join(",", ids.ToArray()) + " under " + (target == "" ? "the root" : target));
            list.RootNodeAction = id => Console.WriteLine("root " + id);
            list.OnAddObjectList(nodes);
            Console.WriteLine("catalogue open with " + nodes.Count + " chapters");
        }

        VLTreeViewDataNode Node(string id, string parent, string title)
        {
            titles[id] = title;
            return new VLTreeViewDataNode { Guid = id, Id = id, ParentId = parent, Name = title };
        }

        string Title(string id)
        {
            string title;
            return titles.TryGetValue(id, out title) ? title : "";
        }

        static string Show(object value)
        {
            var ids = value as List<string>;
            return ids != null ? "[" + string.Join(",", ids.ToArray()) + "]" : Convert.ToString(value);
        }

        static void Button(string name, Transform parent, float y, UnityEngine.Events.UnityAction action)
        {
            var go = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(Button));
            go.transform.SetParent(parent, false);
            ((RectTransform)go.transform).anchoredPosition = new Vector2(-800, y);
            go.GetComponent<Button>().onClick.AddListener(action);
        }

        void PrintTree()
        {
            foreach (var group in list.GetAllNodeInfo())
                Print(group.Data, 0);
        }

        static void Print(VLTreeViewNodeBase node, int depth)
        {
            Console.WriteLine(new string(' ', depth * 2) + (node is VLTreeViewFolderNode ? "folder " : "") + node.Id + " " + node.Name
                + (node.IsExpand ? "" : " folded") + (node.IsHide ? " hidden" : "") + (node.IsLock ? " locked" : ""));
            foreach (var child in node.ChildNodes)
                Print(child, depth + 1);
        }
    }
}
