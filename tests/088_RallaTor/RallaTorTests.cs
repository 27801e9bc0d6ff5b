/*
 * Tests password resets by SMS and email against a local server process that records each request
 * in JSON data files. The constructor points the network module's host at that server, selects the
 * login module's host version and environment, builds the dependency container and gives the
 * current location two distinct organizations, so each request shows which one it carried.
 * Responses arrive over later frames, so each step waits with ObservableWait.Frames before reading
 * the server's files. The last test checks the persistence path decorators on an in-memory store.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autofac;
using BestHTTP;
using Newtonsoft.Json.Linq;
using PriviZo.Network;
using PriviZo.Network.Login;
using PriviZo.Network.Login.Data;
using RallaTor.Register.ViewModel;
using RallaTor.ResetPwd;
using RallaTor.Scripts.Config;
using RallaTor.Scripts.Core.Persistence;
using RallaTor.Scripts.Data;
using RallaTor.Scripts.Location;
using UnityEngine;
using Xunit;

namespace Tests.RallaTor
{
    using LoginModule = global::PriviZo.Network.Login.LoginModule;

    /// <summary>088's password resets against the user centre's stand-in (002's hosts sent there).</summary>
    public class RallaTorTests : System.IDisposable
    {
        private const string Mobile = "13800000001";
        private readonly LocalServerProcess _server = new LocalServerProcess();

        public RallaTorTests()
        {
            // Requests for this host go to the server's uc path, where the data files read by Data
            // are written.
            NetworkModule.Instance.Hosts["uc.prod.example"] = _server.Url + "uc";
            LoginModule.Instance.SetUCHost(LoginModule.UCHostVersion.v2, LoginModule.UCHostEnvironment.PROD);
            // Referencing the type loads its assembly before the container is built.
            System.GC.KeepAlive(typeof(LocationManager).Assembly);
            DependencyInjection.Build(null);
            // Distinct organization names tell the two flows apart: the SMS reset is expected to
            // send ORG_RESET and the email reset ORG_MAIL.
            DependencyInjection.Container.Resolve<LocationManager>().CurrLocation = new Location
            {
                OrganizationConfig = new Organization { org_name = "ORG_MAIL" },
                ResetPasswordOrganization = new Organization { org_name = "ORG_RESET" },
            };
        }

        public void Dispose() { _server.Dispose(); }

        private JArray Data(string name)
        {
            string file = Path.Combine(_server.Data, "uc", name + ".json");
            // A file the server has not written yet gives an empty array, so counts start at zero.
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
        }

        /// <summary>
        /// Counts successful sends, keeps the last failure and records every picture session, so
        /// tests can wait on each of them.
        /// </summary>
        private class Reset : SmsResetPassword
        {
            public readonly List<SessionIDData> Pictures = new List<SessionIDData>();
            public int Sent;
            public ErrorData Failed;

            public Reset()
            {
                onSendSmsSuccess += () => Sent++;
                onSendSmsFailed += e => Failed = e;
            }

            public override void OnIdentifyCodeGetSuccess(Texture2D tex2D, SessionIDData sessionIDData)
            {
                base.OnIdentifyCodeGetSuccess(tex2D, sessionIDData);
                // The picture must decode to an image more than two pixels wide.
                Assert.True(tex2D.width > 2);
                Pictures.Add(sessionIDData);
            }
        }

        private string PictureCode(SessionIDData session)
        {
            // The code the server stored for a session, which a user would read off the picture.
            return (string)Data("sessions").First(s => (string)s["session_id"] == session.session_id)["identify_code"];
        }

        [Fact]
        public void SmsResetAsksForAPictureOnARepeatedSendThenResetsWithTheTextCode()
        {
            var vm = new Reset();
            vm.OnSendSms(Mobile, "86");
            Assert.True(ObservableWait.Frames(() => vm.Sent == 1));
            // The first send goes out with the reset organization, not the mail one.
            Assert.Equal("ORG_RESET", (string)Data("smses")[0]["org_name"]);

            vm.OnSendSms(Mobile, "86", "ignored");          // a repeated send: the server asks for a picture code
            Assert.True(ObservableWait.Frames(() => vm.Pictures.Count == 1));
            // Sending again with the stored picture code succeeds, so Sent becomes 2 and no
            // failure is recorded.
            vm.OnSendSms(Mobile, "86", PictureCode(vm.Pictures[0]));
            Assert.True(ObservableWait.Frames(() => vm.Sent == 2));
            Assert.Null(vm.Failed);

            // Single shows the server keeps one SMS record for the number after both sends; its
            // code is the one the reset must use.
            string code = (string)Data("smses").Single()["code"];
            HTTPRequest done = null;
            vm.ResetPassword(Mobile, code, "newpw", (r, a) => done = r, (r, a) => done = r);
            Assert.True(ObservableWait.Frames(() => done != null));
            Assert.Equal(200, done.Response.StatusCode);
            var reset = Data("resets").Single();
            // The new password reaches the server as the hex MD5 of the text, not as the text
            // itself.
            Assert.Equal(MathMethods.MD5Hex("newpw"), (string)reset["new_password"]);
            Assert.Equal("ORG_RESET", (string)reset["org_name"]);
        }

        [Fact]
        public void WrongPictureCodeFailsAndDrawsANewPictureForTheSameSession()
        {
            var vm = new Reset();
            vm.OnSendSms(Mobile, "86");
            Assert.True(ObservableWait.Frames(() => vm.Sent == 1));
            vm.OnSendSms(Mobile, "86");
            Assert.True(ObservableWait.Frames(() => vm.Pictures.Count == 1));

            // Picks a code that always differs from the stored one.
            string wrong = PictureCode(vm.Pictures[0]) == "0000" ? "0001" : "0000";
            vm.OnSendSms(Mobile, "86", wrong);
            // Both the failure and a new picture must arrive; the new picture keeps the same
            // session id, and Sent stays at 1.
            Assert.True(ObservableWait.Frames(() => vm.Failed != null && vm.Pictures.Count == 2));
            Assert.Equal("UC/IDENTIFY_CODE_INVALID", vm.Failed.code);
            Assert.Equal(vm.Pictures[0].session_id, vm.Pictures[1].session_id);
            Assert.Equal(1, vm.Sent);
        }

        [Fact]
        public void EmailResetSendsTheFieldsCipheredWithTheSessionKeyInTheAppsLanguage()
        {
            var language = DependencyInjection.Container.Resolve<LanguageManager>();
            // The same language in two casings: the server records "en" for the lowercase code and
            // "zh-cn" for the mixed-case one, so the exact code matters.
            foreach (var lang in new[] { "en-us", "en-US" })
            {
                language.SetLanguageCode(lang);
                bool sent = false;
                var reset = new EmailResetPwd();
                reset.onSuccess += () => sent = true;
                reset.SendEmail(new EmailResetPwd.EmailResetPwdReqData { email = "a@b.example", user_id = "100001", reset_uri = "https://r.example/" });
                Assert.True(ObservableWait.Frames(() => sent));
            }
            var mails = Data("mails");
            Assert.Equal(new[] { "en", "zh-cn" }, mails.Select(m => (string)m["lang"]));
            var mail = mails[0];
            Assert.Equal("a@b.example", (string)mail["email"]);          // deciphered by the server with the session key
            // auth_id carries the same value as user_id.
            Assert.Equal("100001", (string)mail["auth_id"]);
            Assert.Equal("100001", (string)mail["user_id"]);
            Assert.Equal("ORG_MAIL", (string)mail["org_name"]);
        }

        /// <summary>
        /// An in-memory store that is also its own directory provider, reporting "part" as its
        /// directory.
        /// </summary>
        private class Store : IPersistence, IPersistenceDirectory
        {
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            public string Directory { get { return "part"; } }
            public byte[] Load(string relativePath) { return Files[relativePath]; }
            public void Save(string relativePath, byte[] data) { Files[relativePath] = data; }
        }

        [Fact]
        public void RootDecoratorKeepsPathsAtTheStoreRoot()
        {
            var store = new Store();
            // The root decorator saves a.txt at the store root, while the plain decorator prefixes
            // the directory, giving part/a.txt; loading through a new root decorator reads the
            // root entry back.
            new RootPathConvertDecorator(store, store).Save("a.txt", new byte[] { 1 });
            new PathConvertDecorator(store, store).Save("a.txt", new byte[] { 2 });
            Assert.Equal(new[] { "a.txt", Path.Combine("part", "a.txt") }, store.Files.Keys);
            Assert.Equal(new byte[] { 1 }, new RootPathConvertDecorator(store, store).Load("a.txt"));
        }
    }
}
