/*
 * Tests the sign-in and password-change client against a local server process. The constructor
 * points NetworkModule's host table entries for the user centre and two third-party services at
 * paths on that server, then selects the user-centre host that LoginModule builds its requests
 * from. Each test starts an asynchronous call with a callback, then polls ObservableWait.Frames
 * until the callback has stored its result. LoginModule.Instance and NetworkModule.Instance are
 * shared singletons, so every test instance rewrites the same host entries.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using BestHTTP;
using PriviZo.Network;
using PriviZo.Network.Login;
using PriviZo.Network.UC;
using Xunit;

namespace Tests.PriviZoNetwork
{
    // 081 adds a namespace LoginModule; the class meant here is 002's
    using LoginModule = global::PriviZo.Network.Login.LoginModule;

    /// <summary>002's sign-in layer against the user centre's stand-in, its hosts sent there by NetworkModule's table.</summary>
    public class PriviZoNetworkTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so each test gets its own
        /// server process, which Dispose stops.
        /// </summary>
        private readonly LocalServerProcess _server = new LocalServerProcess();

        public PriviZoNetworkTests()
        {
            NetworkModule.Instance.Hosts["uc.prod.example"] = _server.Url + "uc";
            NetworkModule.Instance.Hosts["wechat.example"] = _server.Url + "wechat";
            NetworkModule.Instance.Hosts["facebook.example"] = _server.Url + "facebook";
            // Chooses the v2 production user-centre host. The tests rely on its requests reaching
            // the local server through the table entries set above.
            LoginModule.Instance.SetUCHost(LoginModule.UCHostVersion.v2, LoginModule.UCHostEnvironment.PROD);
        }

        public void Dispose() { _server.Dispose(); }

        /// <summary>
        /// Signs in through the password path and returns the LoginData passed to onLoginComplete.
        /// The callback is replaced on every call, so only the latest sign-in fills data. The
        /// assertion fails the test if the callback never fires within ObservableWait.Frames.
        /// </summary>
        private static LoginData Login(string name)
        {
            LoginData data = null;
            LoginModule.Instance.onLoginComplete = objs => data = (LoginData)objs[0];
            LoginModule.Instance.CLogin(name, "secret", "ORG");
            Assert.True(ObservableWait.Frames(() => data != null));
            return data;
        }

        [Fact]
        public void ChangePasswordIsSignedWithTheUsersToken()
        {
            var alice = Login("alice");
            var bob = Login("bob");
            // The two sign-ins must give different users, or the forged case below would not cross
            // accounts.
            Assert.NotEqual(alice.user_id, bob.user_id);

            HTTPRequest done = null;
            ChangePasswordRequest.ChangePassword(new ChangePasswordRequestData("secret", "new"), alice, r => done = r);
            Assert.True(ObservableWait.Frames(() => done != null));
            // With alice's own token, the server accepts the change and returns a body carrying a
            // fresh access_token.
            Assert.Equal(200, done.Response.StatusCode);
            Assert.Contains("access_token", done.Response.DataAsText);

            // bob's token on alice's password: refused
            var forged = new LoginData("", "") { user_id = alice.user_id, access_token = bob.access_token, mac_key = bob.mac_key };
            // Cleared so that the wait below is satisfied only by the second response, not the
            // first.
            done = null;
            ChangePasswordRequest.ChangePassword(new ChangePasswordRequestData("secret", "new"), forged, r => done = r);
            Assert.True(ObservableWait.Frames(() => done != null));
            Assert.Equal(401, done.Response.StatusCode);
        }

        [Fact]
        public void ThirdPartyLoginsGetTheUserCentresToken()
        {
            LoginData wechat = null, facebook = null;
            // Both third-party sign-ins start before either is awaited, and each gets its own
            // empty LoginData. The wait below needs both callbacks to have fired.
            new WeChatLogin().UCWeChatLogin("CODE1", "SECRET", new ThirdTokenRequestData { app_id = "APP" }, new LoginData("", ""), d => wechat = d);
            new FacebookLogin().UCFacebookLogin("FBTOKEN", new ThirdTokenRequestData { app_id = "APP" }, new LoginData("", ""), d => facebook = d);
            Assert.True(ObservableWait.Frames(() => wechat != null && facebook != null));
            // Each nickName echoes the credential its own call sent, so the two requests were not
            // mixed up.
            Assert.Equal("weixin:CODE1", wechat.nickName);
            Assert.Equal("FBTOKEN", facebook.nickName);
            Assert.NotEqual(wechat.user_id, facebook.user_id);
            Assert.False(string.IsNullOrEmpty(wechat.access_token) || string.IsNullOrEmpty(facebook.mac_key));
            // The picture link is built from the third-party token under the unredirected host
            // name, not the local server's address.
            Assert.Equal("https://facebook.example/FBTOKEN/picture", facebook.args["user_picture"]);
        }

        // Job 4: the bearer-token sign-in gets the user centre's token for the name, as a password sign-in does.
        [Fact]
        public void BearerLoginGetsTheUserCentresToken()
        {
            LoginData bearer = null;
            new BearerLogin().BearerTokenLogin("carol", "secret", d => bearer = d);
            Assert.True(ObservableWait.Frames(() => bearer != null));
            // Signing in carol by password afterwards gives the same user_id, so both paths
            // resolve the name to one user-centre account.
            Assert.Equal(Login("carol").user_id, bearer.user_id);
            Assert.False(string.IsNullOrEmpty(bearer.access_token) || string.IsNullOrEmpty(bearer.mac_key));
        }

        [Fact]
        public void SignatureIsHmacOverNonceMethodPathAndHost()
        {
            var data = new LoginData("", "") { access_token = "TOKEN", mac_key = "KEY" };
            // The path includes a query string, which the signed text must keep as is.
            string header = LoginModule.Instance.GetLoginSHeader(data, HTTPMethods.Put, "/v2/users/1/password?x=1", "uc.prod.example");
            // The whole header must match exactly: the access_token as id, a nonce of
            // milliseconds, a colon and eight alphanumerics, then a base64 mac.
            var m = Regex.Match(header, "^MAC id=\"TOKEN\",nonce=\"(\\d+:[A-Za-z0-9]{8})\",mac=\"([^\"]+)\"$");
            Assert.True(m.Success, header);
            long millis = long.Parse(m.Groups[1].Value.Split(':')[0]);
            // The nonce's millisecond part must be no later than now and at most a minute old.
            Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - millis, 0, 60000);
            // Signed text is nonce, upper-case method, path with query, and host, each followed by
            // a newline, for example
            // "N:abcdEFGH\nPUT\n/v2/users/1/password?x=1\nuc.prod.example\n".
            string text = m.Groups[1].Value + "\nPUT\n/v2/users/1/password?x=1\nuc.prod.example\n";
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("KEY")))
                Assert.Equal(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text))), m.Groups[2].Value);
        }

        [Fact]
        public void PasswordsGoOutAsMd5()
        {
            // Both checks expect the same fixed hex digest, so ChangePasswordRequestData hashes
            // its second argument the same way LoginTool.EncryptPassword does.
            Assert.Equal("5eb65d433a752f20d1da4eb86c784c8a", LoginTool.EncryptPassword("secret"));
            Assert.Equal("5eb65d433a752f20d1da4eb86c784c8a", new ChangePasswordRequestData("x", "secret").new_password);
        }
    }
}
