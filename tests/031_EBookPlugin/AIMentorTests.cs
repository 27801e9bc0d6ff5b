using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EBookPlugin.Scripts.AI;
using EBookPlugin.Scripts.AI.Dlg;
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
        private readonly Tests.EBookOpenTests.Reader mReader = new Tests.EBookOpenTests.Reader();

        public AIMentorTests()
        {
            DlgAIMenuWindow.minState = false;
        }

        public void Dispose()
        {
            FrameworkUIManager.GetInstance().CloseAllWnd();
            mReader.Dispose();
            ResetQuestions();
        }

        static void ResetQuestions()
        {
            typeof(AIQuestionManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        static void Click(Component dlg, string path)
        {
            EventSystem.SimulateClick(dlg.transform.Find(path).gameObject);
            PlayerLoopRunner.RunFrames(1);
        }

        // Job 5: in an open book the AI toggle opens the mentor's window; the chosen character shows its question mark,
        // which lists three of the book's questions; the one clicked the character asks. Its menu switches characters.
        [Fact]
        public void TheChosenMentorOffersThreeQuestionsOfTheBookAndAsksTheOneClicked()
        {
            ResetQuestions();
            mReader.Open(mReader.Pictures(2));
            // The reader's InitAI loaded the shipped config (the store's sample book has questions); this book's are a test's.
            Assert.True(AIQuestionManager.Instance.IsExistQuestion("3f2c9a10-5b7e-4c1d-9a2e-7d4b8c6e1f01", CharacterType.MaoZeDong));
            ResetQuestions();
            string[] texts = { "s1", "s2", "s3", "m1", "m2" };
            AIQuestionRulesTests.Init(AIQuestionManager.Instance, texts.Select(t => AIQuestionRulesTests.Q(mReader.Id, "MaoZeDong", t[0] == 's' ? "StudyTarget" : "Self", t))
                .Concat(new[] { AIQuestionRulesTests.Q(mReader.Id, "QiPaoNv", "StudyTarget", "q1"), AIQuestionRulesTests.Q(mReader.Id, "QiPaoNv", "Self", "q2") }).ToArray());

            mReader.Click("DlgEBookWindow/TopMenuRightPart/AI");
            var window = FrameworkUIManager.GetInstance().GetPDType<DlgAICharacterWindowV2>();
            Click(window, "Button2");
            var mark = FrameworkUIManager.GetInstance().GetPDType<DlgAIQuestionMark>();
            Assert.True(AICharacterManager.Instance.GetCharacter(CharacterType.MaoZeDong).activeSelf);

            Click(mark, "Bg/Mark");
            var lines = mark.GetComponentsInChildren<AIQuestionText>().Select(t => t.GetComponent<Text>().text).ToList();
            Assert.Equal(3, lines.Distinct().Count());
            Assert.All(lines, l => Assert.Contains(l, texts));

            Click(mark, "Bg/Questions/Question2");
            var speak = FrameworkUIManager.GetInstance().GetPDType<DlgAISpeak>();
            Assert.Equal(lines[1], speak.transform.Find("Content").GetComponent<Text>().text);
            Assert.False(mark.transform.Find("Bg/Questions").gameObject.activeSelf);

            // The character's menu, on a right click where the AI camera sees it; switching to QiPaoNv, who has one question
            // of each kind, offers two.
            var aiCamera = global::EBookWindow.Scripts.EBookCamera.Instance.Get(global::EBookWindow.Scripts.CameraType.AI);
            Input.SimulateMousePosition(aiCamera.WorldToScreenPoint(AICharacterManager.Instance.GetCharacter(CharacterType.None).transform.position));
            Input.SimulateKeyPress(KeyCode.Mouse1);
            PlayerLoopRunner.RunFrames(2);
            var menu = FrameworkUIManager.GetInstance().GetPDType<DlgAIMenuWindow>();
            Click(menu, "AIMenuPanel/SwitchBtn");
            Click(menu, "AIMenuPanel/QiPaoNvBtn");
            Assert.Null(FrameworkUIManager.GetInstance().GetPDType<DlgAIMenuWindow>());
            Assert.False(AICharacterManager.Instance.GetCharacter(CharacterType.MaoZeDong).activeSelf);
            mark = FrameworkUIManager.GetInstance().GetPDType<DlgAIQuestionMark>();
            Click(mark, "Bg/Mark");
            Assert.Equal(new[] { "q1", "q2" }, mark.GetComponentsInChildren<AIQuestionText>().Select(t => t.GetComponent<Text>().text).OrderBy(t => t));
        }

    }

    /// <summary>The rules AIQuestionManager picks the mentor's questions by.</summary>
    public class AIQuestionRulesTests
    {
        internal static void Init(AIQuestionManager manager, params string[] questions)
        {
            string path = Path.Combine(Path.GetTempPath(), "aiq_" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, "{\"Questions\":[" + string.Join(",", questions) + "]}");
            manager.Init(path);
            File.Delete(path);
        }

        static AIQuestionManager Manager(params string[] questions)
        {
            var manager = new AIQuestionManager();
            Init(manager, questions);
            return manager;
        }

        internal static string Q(string book, string character, string type, string text)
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
