using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EBookPlugin.Scripts;
using EBookPlugin.Scripts.AI;
using EBookPlugin.Scripts.AI.Dlg;
using EBookPlugin.Scripts.BookController;
using EBookWindow;
using NDPluginsKit.UISystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.EBookReaderTests
{
    /// <summary>031's AI mentor (job 5): the character offers three questions from StreamingAssets/EBook/AI/AIQuestionConfig.json.</summary>
    public class AIMentorTests : IDisposable
    {
        // The book the shipped config gives questions for.
        const string Book = "e0310000-0000-4000-8000-000000000001";

        public AIMentorTests()
        {
            PlayerLoopRunner.ClearScene();
            Context.ApplicationContext.Instance.SetBundle(new Context.Bundle());
            global::utils.EBookUtils.isMobile = false;
            FrameworkUIManager.GetInstance().SetUIFolder("");
            FrameworkUIManager.GetInstance().CloseAllWnd();
            DlgAIMenuWindow.minState = false;
        }

        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseAllWnd();
            PlayerLoopRunner.ClearScene();
        }

        static void Click(Component dlg, string path)
        {
            EventSystem.SimulateClick(dlg.transform.Find(path).gameObject);
            PlayerLoopRunner.RunFrames(1);
        }

        [Fact]
        public void TheChosenMentorOffersThreeQuestionsOfTheBookAndAsksTheOneClicked()
        {
            // As the reader opens a book: the book's guid, then its plugins (InitAI), then the AI toggle opens the mentor's window.
            EBookController.GetInstance().Guid = Book;
            ThirdPluginsMgr.Instance().InitThirdPlugin();
            var window = FrameworkUIManager.GetInstance().OpenWnd<DlgAICharacterWindowV2>();
            PlayerLoopRunner.RunFrames(1);

            Click(window, "Button2");
            var mark = FrameworkUIManager.GetInstance().GetPDType<DlgAIQuestionMark>();
            Assert.NotNull(mark);
            Assert.True(AICharacterManager.Instance.GetCharacter(CharacterType.MaoZeDong).activeSelf);

            Click(mark, "Bg/Mark");
            var lines = mark.GetComponentsInChildren<AIQuestionText>().Select(t => t.GetComponent<Text>().text).Where(t => t != "").ToList();
            var config = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, AIQuestionManager.CONFIG_RELATIVE_PATH));
            Assert.Equal(3, lines.Distinct().Count());
            Assert.All(lines, l => Assert.Contains(l, config));

            Click(mark, "Bg/Questions/Question2");
            var speak = FrameworkUIManager.GetInstance().GetPDType<DlgAISpeak>();
            Assert.Equal(lines[1], speak.transform.Find("Content").GetComponent<Text>().text);
            Assert.False(mark.transform.Find("Bg/Questions").gameObject.activeSelf);

            // The character's menu, as a right click on it opens it (the engine stand-in's rays hit nothing); switching to
            // QiPaoNv, who has one question of each kind, offers two.
            AICharacterManager.Instance.GetCharacter(CharacterType.None).GetComponent<AIEvent>().OpenAiMenuWindow();
            var menu = FrameworkUIManager.GetInstance().GetPDType<DlgAIMenuWindow>();
            Click(menu, "AIMenuPanel/SwitchBtn");
            Click(menu, "AIMenuPanel/QiPaoNvBtn");
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgAIMenuWindow>());
            Assert.False(AICharacterManager.Instance.GetCharacter(CharacterType.MaoZeDong).activeSelf);
            mark = FrameworkUIManager.GetInstance().GetPDType<DlgAIQuestionMark>();
            Click(mark, "Bg/Mark");
            Assert.Equal(2, mark.GetComponentsInChildren<AIQuestionText>().Length);
        }

        static AIQuestionManager Manager(params string[] questions)
        {
            string path = Path.Combine(Path.GetTempPath(), "aiq_" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, "{\"Questions\":[" + string.Join(",", questions) + "]}");
            var manager = new AIQuestionManager();
            manager.Init(path);
            File.Delete(path);
            return manager;
        }

        static string Q(string book, string character, string type, string text)
        {
            return "{\"BookId\":\"" + book + "\",\"CharacterType\":\"" + character + "\",\"QuestionType\":\"" + type + "\",\"TraditionalDescription\":\"" + text + "\"}";
        }

        [Fact]
        public void ThreeQuestionsAreTwoStudyTargetsAndOneSelfNeverRepeatedAndUnshownOnesComeFirst()
        {
            var m = Manager(Q("b", "MaoZeDong", "StudyTarget", "s1"), Q("b", "MaoZeDong", "StudyTarget", "s2"),
                Q("b", "MaoZeDong", "StudyTarget", "s3"), Q("b", "MaoZeDong", "StudyTarget", "s4"),
                Q("b", "MaoZeDong", "Self", "m1"), Q("b", "MaoZeDong", "Self", "m2"), Q("b", "QiPaoNv", "Self", "q1"));

            var first = m.GetThreeQuestion("b", CharacterType.MaoZeDong).Select(q => q.TraditionalDescription).ToList();
            var second = m.GetThreeQuestion("b", CharacterType.MaoZeDong).Select(q => q.TraditionalDescription).ToList();
            Assert.Equal(2, first.Count(t => t[0] == 's'));
            Assert.Equal(1, first.Count(t => t[0] == 'm'));
            // The second pick offers the questions the first did not show.
            Assert.Equal(new[] { "m1", "m2", "s1", "s2", "s3", "s4" }, first.Concat(second).OrderBy(t => t));

            // Once all are shown, picks go on at random: still never the same question twice.
            for (int i = 0; i < 20; i++)
            {
                var pick = m.GetThreeQuestion("b", CharacterType.MaoZeDong).Select(q => q.TraditionalDescription).ToList();
                Assert.Equal(3, pick.Distinct().Count());
                Assert.Equal(2, pick.Count(t => t[0] == 's'));
            }
        }

        [Fact]
        public void FewerQuestionsGiveFewerOrNoneAndOnlyForTheBooksListed()
        {
            var m = Manager(Q("a;b", "MaoZeDong", "StudyTarget", "s1"), Q("a", "MaoZeDong", "Self", "m1"),
                Q("a", "QiPaoNv", "StudyTarget", "q1"), Q("a", "QiPaoNv", "StudyTarget", "q2"));

            // One StudyTarget question: the pick holds two.
            Assert.Equal(new[] { "m1", "s1" }, m.GetThreeQuestion("a", CharacterType.MaoZeDong).Select(q => q.TraditionalDescription).OrderBy(t => t));
            // "a;b" lists the character for b too, and its questions are pooled across books.
            Assert.Equal(2, m.GetThreeQuestion("b", CharacterType.MaoZeDong).Count);
            // No Self question: none.
            Assert.Null(m.GetThreeQuestion("a", CharacterType.QiPaoNv));
            // A character or book without questions: none.
            Assert.Null(m.GetThreeQuestion("a", CharacterType.JiangJieShi));
            Assert.Null(m.GetThreeQuestion("c", CharacterType.MaoZeDong));
        }
    }
}
