/*
 * Drives the hierarchy tree dialog through the UI framework. Each test opens it with a fixed
 * catalogue: chapter c1 with sections c1-1 and c1-2, then chapters c2 and c3. The tests then
 * simulate clicks, drops and typing and check both the node tree from GetAllNodeInfo and the rows
 * the view builds. Four MessageHelper listeners registered in the constructor record the messages
 * the dialog broadcasts. Dispose removes those listeners, closes every window, clears the editor
 * config and destroys the canvas, so no dialog or layout reaches the next test. Tree turns the
 * hierarchy into indented ids so a whole tree compares as one string. Row finds the pooled row
 * that shows a node's label.
 */
using System.Collections.Generic;
using System.IO;
using HierarchyPlugin.HierarchyPlugin;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Welrazo.MessageHelper;
using Xunit;

namespace Tests.HierarchyPlugin
{
    /// <summary>076's catalogue tree dialog, opened and filled as the e-book reader's CatalogueMgr does.</summary>
    [Collection("FrameworkUI")]
    public class HierarchyListTests : System.IDisposable
    {
        /// <summary>
        /// Content object that holds the row clones. Row and Shown both search below it.
        /// </summary>
        const string Rows = "VLTreeView/TreeView/Viewport/Content";
        readonly GameObject mainCanvas;
        readonly List<string> messages = new List<string>();
        /// <summary>
        /// Kept in fields because RemoveListener must get the same delegate instances AddListener
        /// got. A fresh lambda would be a different delegate and would not be removed.
        /// </summary>
        readonly MessageHandler<string> onSelect, onDouble;
        readonly MessageHandler<string, bool> onLock;
        readonly MessageHandler<string, List<string>> onNodeChange;
        /// <summary>
        /// A unique folder per test instance keeps layout files from different tests apart. Dispose
        /// deletes it recursively.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "hierarchy076_" + System.Guid.NewGuid().ToString("N"));
        HierarchyList list;

        public HierarchyListTests()
        {
            // The event system must exist before any simulated click or drop.
            EventSystem.EnsureCurrent();
            mainCanvas = new GameObject("MainCanvas", typeof(RectTransform), typeof(Canvas));
            mainCanvas.tag = "MainCanvas";
            onSelect = id => messages.Add("select " + id);
            onDouble = id => messages.Add("double " + id);
            onLock = (id, locked) => messages.Add("lock " + id + " " + locked);
            onNodeChange = (target, ids) => messages.Add("node change " + target + " " + string.Join(",", ids.ToArray()));
            MessageHelper.AddListener("Hierarchy_Plugin_Select_Item", onSelect);
            MessageHelper.AddListener("Hierarchy_Plugin_Double_Click", onDouble);
            MessageHelper.AddListener("Hierarchy_Plugin_Lock_Item_Click", onLock);
            MessageHelper.AddListener("Hierarchy_Plugin_Node_Change", onNodeChange);
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            MessageHelper.RemoveListener("Hierarchy_Plugin_Select_Item", onSelect);
            MessageHelper.RemoveListener("Hierarchy_Plugin_Double_Click", onDouble);
            MessageHelper.RemoveListener("Hierarchy_Plugin_Lock_Item_Click", onLock);
            MessageHelper.RemoveListener("Hierarchy_Plugin_Node_Change", onNodeChange);
            FrameworkUIManager.GetInstance().CloseAllWnd();
            VLEditorConfigMgr.Instance().ClearConfig();
            Object.DestroyImmediate(mainCanvas);
            PlayerLoopRunner.RunFrame();
            Directory.Delete(dir, true);
        }

        static VLTreeViewDataNode Node(string id, string parent, string title)
        {
            // Guid and Id both take the given id. An empty parent places the node at the top
            // level.
            return new VLTreeViewDataNode { Guid = id, Id = id, ParentId = parent, Name = title };
        }

        /// <summary>The dialog opened as CatalogueMgr.OpenCatalogue opens it, with a chapter and its two sections and two more chapters.</summary>
        HierarchyList Open(System.Action<HierarchyList> beforeStart = null)
        {
            list = (HierarchyList)FrameworkUIManager.GetInstance().OpenWnd<HierarchyList>();
            // Runs after OpenWnd but before the first frame, so handlers set here exist before the
            // dialog's first update.
            if (beforeStart != null) beforeStart(list);
            list.SetDefaultSelectType(1);
            list.OnAddObjectList(new List<VLTreeViewDataNode>
            {
                Node("c1", "", "第一章 水"), Node("c1-1", "c1", "第一节 水的性质"), Node("c1-2", "c1", "第二节 水的用途"),
                Node("c2", "", "第二章 空气"), Node("c3", "", "附录 习题"),
            });
            // One frame builds the rows. Messages produced while opening are then dropped, so each
            // test sees only what its own actions send.
            PlayerLoopRunner.RunFrame();
            messages.Clear();
            return list;
        }

        /// <summary>The row the view shows for a node (rows are pooled clones; the component's text names the node).</summary>
        GameObject Row(string title)
        {
            // Matches only labels named ObjectName or FolderName. Going up three parents from the
            // label (label to TextContent to Content to row) reaches the row root. Returns null
            // when no built row shows that title.
            foreach (var text in list.transform.Find(Rows).GetComponentsInChildren<Text>())
                if (text.text == title && (text.name == "ObjectName" || text.name == "FolderName"))
                    return text.transform.parent.parent.parent.gameObject;
            return null;
        }

        static string Tree(HierarchyList list)
        {
            var lines = new List<string>();
            // Each group's Data is a top-level node. Print walks depth first, indenting two spaces
            // per level and adding " locked" to locked nodes, giving for example "c1\n  c1-1\n
            // c1-2\nc2\nc3".
            foreach (var group in list.GetAllNodeInfo()) Print(group.Data, "", lines);
            return string.Join("\n", lines.ToArray());
        }

        static void Print(VLTreeViewNodeBase node, string indent, List<string> lines)
        {
            lines.Add(indent + node.Id + (node.IsLock ? " locked" : ""));
            foreach (var child in node.ChildNodes) Print(child, indent + "  ", lines);
        }

        [Fact]
        public void ChaptersShowAsATreeAndAClickedRowIsReportedSelectedThenDoubleClicked()
        {
            Open();
            var selected = new List<string>();
            list.OnSelectItemAction += selected.Add;
            Assert.Equal("c1\n  c1-1\n  c1-2\nc2\nc3", Tree(list));
            Assert.NotNull(Row("第二节 水的用途"));

            // The first click selects c2: it is reported to OnSelectItemAction and the row's
            // SelectSprite turns on.
            EventSystem.SimulateClick(Row("第二章 空气"));
            Assert.Equal(new[] { "c2" }, selected);
            Assert.True(Row("第二章 空气").transform.Find("SelectSprite").gameObject.activeSelf);
            EventSystem.SimulateClick(Row("第二章 空气"));
            // The second click on the same row sends the double-click message. The select action
            // is not raised a second time.
            Assert.Equal(new[] { "select c2", "double c2" }, messages);
            Assert.Equal(new[] { "c2" }, selected);

            // The host adds a node under another and moves one to the top level.
            Assert.False(list.OnAddObject(Node("c2", "", "again")));
            Assert.True(list.OnAddObject(Node("c2-1", "c2", "第一节 空气的成分")));
            Assert.True(list.SetNodeParent("c1-2", ""));
            Assert.Equal("c1\n  c1-1\nc2\n  c2-1\nc3\nc1-2", Tree(list));

            // Removing a chapter removes all its sections with it.
            Assert.True(list.OnAddObject(Node("c2-2", "c2", "第二节 空气的用途")));
            // Removing c2 also removes c2-1 and c2-2. That is why c2-2 can be added again right
            // afterwards, when a duplicate id would be refused.
            Assert.True(list.OnRemoveObject("c2"));
            Assert.True(list.OnAddObject(Node("c2-2", "", "again")));
        }

        [Fact]
        public void TheLockIconLocksTheRowAndItsChildrenAndSendsTheLockMessage()
        {
            Open();
            var locks = new List<string>();
            list.OnLockItemClickAction = (id, locked) => locks.Add(id + " " + locked);
            // Clicking c1's unlock icon locks c1 and both sections. The action and the message
            // each report only c1 with True.
            EventSystem.SimulateClick(Row("第一章 水").transform.Find("LockGroup/unLockIcon").gameObject);
            Assert.Equal(new[] { "c1 True" }, locks);
            Assert.Equal(new[] { "lock c1 True" }, messages);
            Assert.Equal("c1 locked\n  c1-1 locked\n  c1-2 locked\nc2\nc3", Tree(list));
            // A child row shows the lock icon too, not only the row that was clicked.
            Assert.True(Row("第一节 水的性质").transform.Find("LockGroup/LockIcon").gameObject.activeSelf);

            // Clicking the lock icon unlocks the whole subtree, and the action reports False.
            EventSystem.SimulateClick(Row("第一章 水").transform.Find("LockGroup/LockIcon").gameObject);
            Assert.Equal(new[] { "c1 True", "c1 False" }, locks);
            Assert.Equal("c1\n  c1-1\n  c1-2\nc2\nc3", Tree(list));
        }

        /// <summary>The pointer is released over target's band (-1 top edge, 0 middle, 1 bottom edge), as the input module reports a drop.</summary>
        static void DropOn(GameObject source, GameObject target, int band, GameObject over = null)
        {
            var rect = (RectTransform)target.transform;
            // Moves the release point from the row's centre by -band × 0.45 × height, with screen
            // y growing upward. For a 20-pixel row, band -1 lands 9 pixels above the centre, near
            // the top edge; 0 stays at the centre; 1 lands 9 pixels below.
            Vector2 pos = EventSystem.ScreenPointOf(target) + new Vector2(0, -band * rect.rect.height * 0.45f);
            // pointerEnter defaults to the target row but can be one of its children, as when the
            // drop is released over the label.
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, position = pos, pointerEnter = over ?? target };
            // Pointer-up is sent to the dragged row, where the drag began, and not to the target.
            ExecuteEvents.Execute(source, data, ExecuteEvents.pointerUpHandler);
        }

        [Fact]
        public void ARowDroppedOnAnotherMovesIntoItBeforeItOrToTheTopLevel()
        {
            var changes = new List<string>();
            var roots = new List<string>();
            // NodeChangeAction and RootNodeAction reach the data manager at the dialog's Start.
            Open(l =>
            {
                l.NodeChangeAction = (target, ids) => changes.Add(target + " <- " + string.Join(",", ids.ToArray()));
                l.RootNodeAction = roots.Add;
            });

            // Released over the row's label.
            EventSystem.SimulateClick(Row("附录 习题"));
            // Dropped in the middle of c2, c3 becomes its child. NodeChangeAction receives the
            // target and the moved ids, and the same change is broadcast as a message.
            DropOn(Row("附录 习题"), Row("第二章 空气"), 0, Row("第二章 空气").transform.Find("Content/TextContent/ObjectName").gameObject);
            Assert.Equal("c1\n  c1-1\n  c1-2\nc2\n  c3", Tree(list));
            Assert.Equal(new[] { "c2 <- c3" }, changes);
            Assert.Contains("node change c2 c3", messages);

            // Dropped on the top edge of a section: before it, in its chapter.
            EventSystem.SimulateClick(Row("附录 习题"));
            DropOn(Row("附录 习题"), Row("第二节 水的用途"), -1);
            // The top edge of c1-2 puts c3 between c1-1 and c1-2, under c1.
            Assert.Equal("c1\n  c1-1\n  c3\n  c1-2\nc2", Tree(list));

            // Dropped on the empty part of the list: to the top level.
            EventSystem.SimulateClick(Row("附录 习题"));
            // Dropped on the viewport rather than a row, c3 goes back to the top level as the last
            // root, and RootNodeAction reports it once.
            DropOn(Row("附录 习题"), list.transform.Find("VLTreeView/TreeView/Viewport").gameObject, 0);
            Assert.Equal("c1\n  c1-1\n  c1-2\nc2\nc3", Tree(list));
            Assert.Equal(new[] { "c3" }, roots);

            // A chapter does not go into its own section.
            EventSystem.SimulateClick(Row("第一章 水"));
            // A node dropped on its own descendant is refused, and the tree stays unchanged.
            DropOn(Row("第一章 水"), Row("第一节 水的性质"), 0);
            Assert.Equal("c1\n  c1-1\n  c1-2\nc2\nc3", Tree(list));

            // Dropped on the bottom edge of an open chapter: its first section.
            EventSystem.SimulateClick(Row("附录 习题"));
            // The bottom edge of the expanded chapter c1 makes c3 its first child, ahead of c1-1.
            DropOn(Row("附录 习题"), Row("第一章 水"), 1);
            Assert.Equal("c1\n  c3\n  c1-1\n  c1-2\nc2", Tree(list));
        }

        /// <summary>
        /// Collects only ObjectName labels, in the view's order, for rows currently built. Folder
        /// labels are left out.
        /// </summary>
        static List<string> Shown(HierarchyList list)
        {
            var names = new List<string>();
            foreach (var text in list.transform.Find(Rows).GetComponentsInChildren<Text>())
                if (text.name == "ObjectName") names.Add(text.text);
            return names;
        }

        [Fact]
        public void TheSearchBoxShowsTheRowsWhoseNamesMatchByTextOrPinyin()
        {
            Open();
            var search = list.transform.Find("VLTreeView/ToolBar/SearchBar").GetComponent<InputField>();
            var tip = list.transform.Find("VLTreeView/SearchTip").gameObject;

            // The full pinyin reading of the second chapter's title matches that row alone.
            InputField.SimulateTyping(search, "kongqi");
            PlayerLoopRunner.RunFrame();
            Assert.Equal(new[] { "第二章 空气" }, Shown(list));

            // A section's match keeps its chapter; the initials of a name match too.
            InputField.SimulateTyping(search, "sdxz");
            PlayerLoopRunner.RunFrame();
            Assert.Contains("第一章 水", Shown(list));
            Assert.Contains("第一节 水的性质", Shown(list));
            Assert.DoesNotContain("第二章 空气", Shown(list));
            Assert.DoesNotContain("附录 习题", Shown(list));
            Assert.False(tip.activeSelf);

            InputField.SimulateTyping(search, "wuli");
            // With no match, no rows are built and the tip appears.
            PlayerLoopRunner.RunFrame();
            Assert.Empty(Shown(list));
            Assert.True(tip.activeSelf);

            // An empty keyword removes the filter and shows all five rows. PinyinSearch.IsMatch
            // returns false for "", so an empty box is treated as no filter, not as a match test.
            InputField.SimulateTyping(search, "");
            PlayerLoopRunner.RunFrame();
            Assert.Equal(5, Shown(list).Count);
            Assert.False(tip.activeSelf);

            // Any character's reading counts, not only those of the catalogue's usual words.
            list.OnAddObjectList(new List<VLTreeViewDataNode> { Node("c4", "", "蜜蜂") });
            InputField.SimulateTyping(search, "mifeng");
            PlayerLoopRunner.RunFrame();
            Assert.Equal(new[] { "蜜蜂" }, Shown(list));
        }

        [Theory]
        [InlineData("张三", "zs", true)]
        [InlineData("张三", "zhangs", true)]
        [InlineData("张三", "ZhangSan", true)]
        [InlineData("张三", "sz", false)]
        [InlineData("银行", "hang", true)]
        [InlineData("银行", "xing", true)]
        [InlineData("Chapter 1", "ter", true)]
        [InlineData("张三", "", false)]
        public void PinyinSearchMatchesReadingsTheirInitialsAndPlainText(string name, string keyword, bool match)
        {
            // Initials must follow the order of the characters, so "sz" fails. Case is ignored. A
            // character with several readings matches any of them. Latin names match by plain
            // substring, and an empty keyword never matches.
            Assert.Equal(match, PinyinSearch.IsMatch(name, keyword));
        }

        [Fact]
        public void TheSettingsMenuMakesAFolderAndSwitchesTheRowsToTextOnly()
        {
            Open();
            var settings = list.transform.Find("VLTreeView/SettingPanel").gameObject;
            EventSystem.SimulateClick(list.transform.Find("VLTreeView/ToolBar/SettingBtn").gameObject);
            Assert.True(settings.activeSelf);
            // Creating a folder closes the settings panel and appends the folder as the last
            // top-level node. The first folder's name ends in "1".
            EventSystem.SimulateClick(settings.transform.Find("CreateFolderButton").gameObject);
            Assert.False(settings.activeSelf);
            var groups = list.GetAllNodeInfo();
            var folder = groups[groups.Count - 1].Data;
            Assert.True(list.IsFolderNode(folder.Id));
            Assert.EndsWith("1", folder.Name);
            Assert.NotNull(Row(folder.Name));

            EventSystem.SimulateClick(list.transform.Find("VLTreeView/ToolBar/SettingBtn").gameObject);
            EventSystem.SimulateClick(settings.transform.Find("ModeButton").gameObject);
            // The mode sub-panel holds two toggles, and the first starts on with icons shown.
            // Choosing the second hides the row icons and turns the first off.
            var options = settings.transform.Find("SubPanel").GetComponentsInChildren<Toggle>();
            Assert.Equal(2, options.Length);
            Assert.True(options[0].isOn);
            Assert.True(Row("第二章 空气").transform.Find("Content/MaskImg/ObjectIcon").gameObject.activeSelf);
            EventSystem.SimulateClick(options[1].gameObject);
            Assert.False(Row("第二章 空气").transform.Find("Content/MaskImg/ObjectIcon").gameObject.activeSelf);
            Assert.False(options[0].isOn);
        }

        [Fact]
        public void TheLayoutIsSavedAsJsonAndItsFoldersComeBackWhenLoaded()
        {
            string file = Path.Combine(dir, "layout.json");
            // The file lists c3 with index 2 and folder f1 with index 0. f1 is locked and expanded
            // and holds c2.
            File.WriteAllText(file, "{\"treeviewRootList\":[{\"type\":1,\"guid\":\"c3\",\"id\":\"c3\",\"index\":2,\"name\":\"附录 习题\",\"childrenList\":[]},"
                + "{\"type\":0,\"guid\":\"f1\",\"id\":\"f1\",\"index\":0,\"name\":\"练习册\",\"isExpand\":true,\"canHide\":true,\"isLock\":true,"
                + "\"childrenList\":[{\"type\":1,\"guid\":\"c2\",\"id\":\"c2\",\"index\":0,\"name\":\"第二章 空气\",\"childrenList\":[]}]}]}");
            Open();
            // Loading regroups the nodes already open: c2 moves into f1, while c1, which the file
            // does not mention, keeps its place ahead of c3 and f1.
            Assert.True(list.LoadFileConfig(file));
            Assert.Equal("c1\n  c1-1\n  c1-2\nc3\nf1 locked\n  c2", Tree(list));
            Assert.True(list.IsFolderNode("f1"));
            // The file's roots are ordered by their index and numbered from 0.
            Assert.Equal(new[] { "f1", "c3" }, VLEditorConfigMgr.Instance().Config.treeviewRootList.ConvertAll(n => n.id));
            Assert.Equal(1, VLEditorConfigMgr.Instance().Config.treeviewRootList[1].index);

            string saved = Path.Combine(dir, "saved.json");
            // The saved file follows the tree as shown: c1 with its sections, then c3, then f1
            // with its folder type, name, lock flag and child c2.
            list.SaveFileConfig(saved);
            var config = FrameworkCore.Serialize.LitJson.JsonMapper.ToObject<VLEditorConfig>(File.ReadAllText(saved));
            Assert.Equal(new[] { "c1", "c3", "f1" }, config.treeviewRootList.ConvertAll(n => n.id));
            Assert.Equal(VLEditorTreeViewDefine.TYPE_FOLDER, config.treeviewRootList[2].type);
            Assert.Equal("练习册", config.treeviewRootList[2].name);
            Assert.True(config.treeviewRootList[2].isLock);
            Assert.Equal("c2", config.treeviewRootList[2].childrenList[0].id);
            Assert.Equal(new[] { "c1-1", "c1-2" }, config.treeviewRootList[0].childrenList.ConvertAll(n => n.id));

            // A missing file loads nothing and leaves no layout.
            Assert.False(list.LoadFileConfig(Path.Combine(dir, "missing.json")));
            Assert.Null(VLEditorConfigMgr.Instance().Config);
        }
    }
}
