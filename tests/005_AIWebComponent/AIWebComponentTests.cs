/*
 * Drives the AI web module end to end against a local server process. The constructor maps the
 * user-centre host to the server's uc route and the three AI hosts to its ai route, and writes a
 * skills file for app1 whose phrases decide the answers. Each test initialises the singleton
 * module, either by logging in with a user name or by giving login data directly, sends one
 * request, and polls frames until its callback fires before asserting. Both the module and the
 * host map are process-wide singletons, so every test re-initialises instead of relying on an
 * earlier test's state.
 */
using System;
using System.IO;
using AIWebComponent;
using PriviZo.Network;
using Xunit;

namespace Tests.AIWebComponent
{
    /// <summary>005's AI client against the local AI and user-centre stand-ins.</summary>
    public class AIWebComponentTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own server and data
        /// folder, and Dispose stops that server.
        /// </summary>
        private readonly LocalServerProcess _server = new LocalServerProcess();

        public AIWebComponentTests()
        {
            // Hosts starting with "uc" go to the server's uc route and all others go to ai; for
            // example, the control host becomes Url + "ai". Rewriting the shared map in every
            // constructor also undoes remappings made by an earlier test, such as the unreachable
            // control host set below.
            foreach (var host in new[] { "uc.prod.example", "control.prod.example", "command.prod.example", "feedback.prod.example" })
                NetworkModule.Instance.Hosts[host] = _server.Url + (host.StartsWith("uc") ? "uc" : "ai");
            Directory.CreateDirectory(Path.Combine(_server.Data, "ai", "skills"));
            // The skills are tried in order: a question containing "lights" gets the first reply
            // and its intent, and the empty match catches every other question, as the chat test
            // asserts with "you asked: what time is it".
            File.WriteAllText(Path.Combine(_server.Data, "ai", "skills", "app1.json"),
                "[{\"match\":\"lights\",\"reply\":\"turning on: {0}\",\"intent\":\"switch\"},{\"match\":\"\",\"reply\":\"you asked: {0}\"}]");
        }

        public void Dispose() { _server.Dispose(); }

        [Fact]
        public void InitializeLogsInToTheUserCentre()
        {
            // Null means the callback has not fired yet; the wait polls for that, and the next
            // assert checks the login result itself.
            bool? ok = null;
            AIWebModule.Instance.Initialize(new AIWebParam { userName = "carol" }, b => ok = b);
            // The wait's bool result is asserted, so a callback that never fires fails the test
            // instead of passing silently.
            Assert.True(ObservableWait.Frames(() => ok != null));
            Assert.True(ok.Value);
            var param = AIWebModule.Instance.Param;
            Assert.False(param.NeedLogin());
            // The user id comes from the login answer, since the parameters passed in carried only
            // the user name.
            Assert.Equal("100001", param.userId);
        }

        [Fact]
        public void ChatAnswersTheQuestionFromTheSkillsPhrases()
        {
            var param = new AIWebParam { appid = "app1" };
            // Login data is supplied directly here, so Initialize gets no callback and the test
            // requests at once.
            param.SetLoginData("100001", "TOKEN", "KEY");
            AIWebModule.Instance.Initialize(param);

            string question = null, answer = null;
            // The callback receives the question back alongside the raw answer, which is JSON and
            // is checked by substring.
            AIWebModule.Instance.RequestAIWebServer("what time is it", (q, a) => { question = q; answer = a; });
            Assert.True(ObservableWait.Frames(() => answer != null));
            Assert.Equal("what time is it", question);
            Assert.Contains("\"answer\":\"you asked: what time is it\"", answer);

            // an answer with an intent ("NDAI") goes on to the intent server
            answer = null;
            // Answer was reset to null first, so the wait can tell this second answer apart from
            // the first.
            AIWebModule.Instance.RequestAIWebServer("lights please", (q, a) => answer = a);
            Assert.True(ObservableWait.Frames(() => answer != null));
            Assert.Contains("\"event_identity\":\"switch\"", answer);
            Assert.Contains("\"app_id\":\"app1\"", answer);
        }

        [Fact]
        public void ChatWithoutASkillAppSendsTheWholeQuestion()
        {
            var param = new AIWebParam();
            param.SetLoginData("100001", "TOKEN", "KEY");
            AIWebModule.Instance.Initialize(param);

            string answer = null;
            AIWebModule.Instance.RequestAIWebServer("salt & pepper #2", (q, a) => answer = a);
            Assert.True(ObservableWait.Frames(() => answer != null));
            Assert.Contains("salt & pepper #2", answer);
        }

        [Fact]
        public void AQuestionTheServerDoesNotAnswerIsReportedFailed()
        {
            var param = new AIWebParam { appid = "app1" };
            param.SetLoginData("100001", "TOKEN", "KEY");
            AIWebModule.Instance.Initialize(param);
            // Port 1 on localhost is where the control host now points; nothing is expected to
            // answer there, so the third argument, the failure callback, should fire. The next
            // test's constructor restores the mapping.
            NetworkModule.Instance.Hosts["control.prod.example"] = "http://localhost:1/";

            string failed = null;
            AIWebModule.Instance.RequestAIWebServer("what time is it", (q, a) => { }, m => failed = m);
            Assert.True(ObservableWait.Frames(() => failed != null));
        }

        [Fact]
        public void FeedbackIsReportedSent()
        {
            var param = new AIWebParam();
            param.SetLoginData("100001", "TOKEN", "KEY");
            AIWebModule.Instance.Initialize(param);

            bool? sent = null;
            // sent ?? ok keeps the first result reported, so a later callback cannot overwrite it.
            AIWebModule.Instance.CreateFeedback("switch", "switch done", "[]", ok => sent = sent ?? ok);
            Assert.True(ObservableWait.Frames(() => sent != null));
            Assert.True(sent.Value);
            // Reads the feedback file the server writes under its data folder; the expected text
            // has a space after the colon, matching how the file is laid out.
            Assert.Contains("\"intent\": \"switch\"", File.ReadAllText(Path.Combine(_server.Data, "ai", "feedbacks.json")));
        }

        // Job 5: the skill's admin page is on the skill host as Network.json maps it, with the signed-in user's tokens.
        [Fact]
        public void AdminPageIsTheMappedSkillHostWithTheUsersTokens()
        {
            // Each site is served from a folder named after its host under the server's web data.
            string site = Path.Combine(_server.Data, "web", "skill-admin.prod.example");
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(site, "index.html"), "<html><head><title>Skill admin</title></head></html>");
            NetworkModule.Instance.Hosts["skill-admin.prod.example"] = _server.Url + "web/skill-admin.prod.example";
            bool? ok = null;
            AIWebModule.Instance.Initialize(new AIWebParam { userName = "carol", appid = "app1" }, b => ok = b);
            // The wait is for ok == true rather than non-null, so a failed login makes the wait
            // fail instead of continuing.
            Assert.True(ObservableWait.Frames(() => ok == true));
            var param = AIWebModule.Instance.Param;

            string url = AIWebModule.Instance.GetAIBackEndUrl("skill9");
            // The URL is the mapped host, then a hash route naming the app and the skill, then the
            // user's access token and mac key as query parameters. At least one parameter sits
            // between mac_key and user_id, and the test leaves it unchecked.
            Assert.StartsWith(_server.Url + "web/skill-admin.prod.example#/ai/my-personal-skill/app1/skill9/event_template?access_token="
                + param.accessToken + "&mac_key=" + param.macKey + "&", url);
            Assert.EndsWith("&user_id=" + param.userId, url);
            // The part after # is not sent to the server, so fetching the URL returns the site's
            // index page, which proves the mapped host serves it.
            Assert.Contains("<title>Skill admin</title>", new System.Net.WebClient().DownloadString(url));
        }
    }
}
