/*
 * Drives the game through a GameRun with the KAKAO partner and checks the results through printed
 * output, the payment service, prefs, popups and server data. Each test starts the game with
 * StartKakao, sends text commands through run.Run and then reads run.output. Tests set environment
 * variables for friends, forced failures and device details, and they also change the editor flag
 * and KakaoNativeExtension state. All of these are shared by the whole process, so Dispose clears
 * every name in Settings, turns the editor flag off, resets the extension and disposes the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Kakao partner: sign-in, failures, social calls, the toast button, statistics to Avocado
    /// and bug reports, through the Kakao stand-in and the printed Avocado calls.
    /// </summary>
    public class KakaoTests : IDisposable
    {
        /// <summary>
        /// Server player records keyed by uid. Together with the friend list in StartKakao, this
        /// makes two of the three Kakao friends players.
        /// </summary>
        const string Players = "{\"players\":{\"friend-1\":{\"name\":\"Mina\"},\"friend-2\":{\"name\":\"Joon\"}}}";
        /// <summary>
        /// Environment variables the tests may set. Dispose clears each one so that a forced
        /// failure or device value cannot carry into the next test, which means any new variable a
        /// test sets must be added here.
        /// </summary>
        static readonly string[] Settings = { "KAKAO_FRIENDS", "KAKAO_FAIL", "DEVICE_MODEL", "DEVICE_OS", "ANDROID_RELEASE" };

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// GameRun, which Dispose releases.
        /// </summary>
        readonly GameRun run = new GameRun();

        /// <summary>
        /// Starts the game with partner KAKAO; friend-1 and friend-2 play, x3 does not.
        /// </summary>
        void StartKakao(string fail = null)
        {
            // Each friend entry is uid:name, and the two that play carry a third ':app' part. fail
            // is passed through to force a Kakao error, such as "Login:-400".
            run.StartKakao("friend-1:Mina:app,friend-2:Joon:app,x3:Bo", Players, fail);
        }

        static KakaoPaymentServiceUnity Kakao
        {
            // This cast only works after a successful sign-in. After a failed login the service is
            // KakaoAndroidPlayStoreUnauthorized, and the cast throws InvalidCastException.
            get { return (KakaoPaymentServiceUnity)The.paymentService; }
        }

        public void Dispose()
        {
            // Setting a variable to null removes it from the process environment.
            foreach (string name in Settings) Environment.SetEnvironmentVariable(name, null);
            Application.SetEditor(false);
            KakaoNativeExtension.Reset();
            run.Dispose();
        }

        [Fact]
        public void SignsInWithKakaoAndSyncsFriends()
        {
            StartKakao();
            // init must carry the Kakao uid, which shows that sign-in finished before
            // AvocadoAdapter was set up. The trailing comma leaves the remaining arguments
            // unchecked.
            Assert.Contains("AvocadoAdapter.init(local-cp, local-key, kakao-user-1,", run.output.ToString());
            // The wait lets the friend sync finish before counting. Two friends are players, while
            // all three stay invitable.
            string shown = run.Run("wait 0.5", "call Friends.GetFriendsCount", "call KakaoPaymentServiceUnity.CanPlay");
            Assert.Contains("= 2", shown);
            Assert.Contains("= True", shown);
            Assert.Equal(3, Kakao.GetInvitableFriends().Count);
            // The stored auth info must equal a fresh serialization of the Kakao uid and partner,
            // so a change to AuthorizationInfo's format also fails here.
            Assert.Equal(new AuthorizationInfo("kakao-user-1", "KAKAO").Serialize(), Prefs.GetString(PrefsKind.auth_info));
            Assert.True(Auth.loginData.loginToken.newAccount);
        }

        [Fact]
        public void EditorBuildKeepsItsRandomIdAndTestFriends()
        {
            // In the editor, the uid is a random number rather than the Kakao uid, and eleven
            // "Test Friend" entries join the invitable list.
            Application.SetEditor(true);
            StartKakao();
            string uid = Auth.GetClientUid();
            // int.Parse throws on a non-numeric uid, so this also checks the uid's format.
            Assert.True(int.Parse(uid) > 0);
            Assert.Equal(11, Kakao.GetInvitableFriends().Count(f => f.name.StartsWith("Test Friend")));
            run.Run("wait 0.3");
            Assert.True(Auth.authorized);

            // A second start in the same run must reuse the stored uid and print it.
            StartKakao();
            Assert.Equal(uid, Auth.GetClientUid());
            Assert.Contains("Your random user id:" + uid, run.output.ToString());
        }

        [Fact]
        public void LoginErrorFallsBackToTheUnauthorizedStore()
        {
            // A Login failure with status -400 leaves the unauthorized store in place. That store
            // offers only the Kakao login and shows the invalid-grant text.
            StartKakao("Login:-400");
            PaymentService store = The.paymentService;
            Assert.Equal("KakaoAndroidPlayStoreUnauthorized", store.GetType().Name);
            Assert.False(store.CanPlay());
            Assert.True(store.CanLoginWithKakao());
            Assert.False(store.CanLoginWithGoogle() || store.CanLoginWithFacebook() || store.CanLoginWithOk());
            Assert.Contains("text label=\"" + Localization.Get("KAServerErrorInvalidGrant") + "\"", run.Run("show"));

            // No play without a login; the login button asks Kakao again.
            string shown = run.Run("click CloseButton", "call ScenesLogic.LoadLevel 1", "show");
            Assert.DoesNotContain("Scene load: Game", shown);
            Assert.Contains("popup LoginPopup", shown);
            Assert.Contains("CloseButton (inactive)", shown);
            // Clearing the forced failure and resetting the extension lets the next login attempt
            // succeed.
            Environment.SetEnvironmentVariable("KAKAO_FAIL", null);
            KakaoNativeExtension.Reset();
            // The device uid read before login must not be sent to /auth once Kakao signs the
            // player in.
            string device = Auth.GetClientUid();
            shown = run.Run("click loginButton", "wait 0.3");
            Assert.Contains("Received user:Player uid:kakao-user-1", shown);
            Assert.DoesNotContain("/auth?uid=" + device, shown);
            Assert.True(The.paymentService.CanPlay());
        }

        [Fact]
        public void EachKakaoErrorStatusShowsItsText()
        {
            StartKakao();
            var keys = new Dictionary<string, string> {
                { "-1000", "KAServerErrorNotAuthorized" }, { "-400", "KAServerErrorInvalidGrant" }, { "-13", "KAUNREGISTERD_USER" },
                { "-10", "KANOT_FOUND" }, { "-32", "EXCEED_INVITE_CHAT2_LIMIT" }, { "-31", "EXCEED_INVITE_CHAT_LIMIT" },
                { "-17", "INVITE_MESSAGE_BLOCKED" }, { "-16", "MESSAGE_BLOCK_USER" }, { "-5", "Unknown trouble" } };
            foreach (KeyValuePair<string, string> pair in keys)
            {
                // Each status maps to a localization key. -5 has no mapping, so the default text
                // passed in is expected instead.
                Kakao.ProcessKakaoErrorIsCritical(pair.Key, "Unknown trouble");
                // The newest ConfirmPopup is the one this status has just opened.
                ConfirmPopup popup = (ConfirmPopup)IngamePopup.popups.Last(p => p is ConfirmPopup);
                Assert.Equal(Localization.Get(pair.Value), popup.text.text);
                // Requires real translated text rather than the key itself. -5 is exempt because
                // its expected text is the default string.
                if (pair.Key != "-5") Assert.NotEqual(pair.Value, popup.text.text);
            }
        }

        [Fact]
        public void InvitesNotifiesAndPostsThroughKakao()
        {
            StartKakao();
            // x3 is invited directly, then InviteFriendsSocialNetwork invites friend-2, and both
            // use template 3346. Progress ends with three recorded invitations.
            string invited = run.Run("wait 0.5", "call KakaoPaymentServiceUnity.InviteFriend x3", "call Friends.InviteFriendsSocialNetwork");
            Assert.Contains("template=3346 to=x3", invited);
            Assert.Contains("template=3346 to=friend-2", invited);
            Assert.DoesNotContain("error", invited);
            Assert.Equal(3, The.progress.InvitedFriends.Count);

            var friend = new List<FriendInfo> { new FriendInfo { uid = "friend-1" } };
            var templates = new Dictionary<GiftType, string> { { GiftType.LIFE, "3349" }, { GiftType.GIFT, "3347" }, { GiftType.UNLOCK, "3348" } };
            // Output is cleared before each gift type, so each check sees only that type's send. A
            // type with no template must print nothing.
            foreach (GiftType type in Enum.GetValues(typeof(GiftType)))
            {
                run.output.GetStringBuilder().Clear();
                Kakao.NotifyRequestType(friend, type, null);
                string sent = run.output.ToString();
                if (templates.ContainsKey(type)) Assert.Contains("template=" + templates[type] + " to=friend-1", sent);
                else Assert.Equal("", sent);
            }

            // Sharing a win posts the localized ShareWin text and the given image URL to Kakao
            // Story.
            Kakao.CallStreamPublish(new ShareObject(ShareActionTypes.Win, "http://127.0.0.1/win.png", new DictionaryFixed<string, string>()), false);
            Assert.Contains("PostToKakaoStory message=" + Localization.Get("ShareWin") + " image=http://127.0.0.1/win.png", run.output.ToString());
            // The toast and event buttons each map to their own AvocadoAdapter call.
            string buttons = run.Run("call KakaoPaymentServiceUnity.OnToastButtonPressed", "call KakaoPaymentServiceUnity.OnEventButtonPressed");
            Assert.Contains("AvocadoAdapter.toastButtonPressed()", buttons);
            Assert.Contains("AvocadoAdapter.eventButtonPressed()", buttons);
        }

        [Fact]
        public void UnregisterAndLogoutLeaveTheUnauthorizedStore()
        {
            StartKakao();
            run.Run("wait 0.3");
            bool unregistered = false;
            // The callback must have run by the time Unregister returns. Logout then clears the
            // auth info and falls back to the unauthorized store.
            Kakao.Unregister(() => unregistered = true);
            Assert.True(unregistered);
            run.Run("call KakaoPaymentServiceUnity.Logout");
            Assert.Equal("", Prefs.GetString(PrefsKind.auth_info));
            Assert.Equal("KakaoAndroidPlayStoreUnauthorized", The.paymentService.GetType().Name);
            Assert.False(Auth.authorized);
        }

        [Fact]
        public void ToastButtonShowsOnlyADownloadedImage()
        {
            // A local HttpListener on a free port serves the toast image. Only /toast.png answers
            // 200 with the PNG bytes, and any other path gets 404.
            using (HttpListener images = new HttpListener())
            {
                string address = "http://127.0.0.1:" + GameRun.FreePort() + "/";
                images.Prefixes.Add(address);
                images.Start();
                // The thread is a background thread so it cannot keep the process alive.
                // GetContext throws once the using block disposes the listener, and the empty
                // catch then ends the loop.
                new Thread(() => {
                    byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAEAAAAAgCAIAAAAt/+nTAAAASElEQVR4nO3PwQkAMBCEwO2/6aSIe4ggTAG6t6nxBQ3I8QUNyPEFDcjxBQ3I8QUNyPEFDcjxBQ3I8QUNyPEFDcjxBQ3I8QVHHzLD+GoHbk06AAAAAElFTkSuQmCC");
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext c = images.GetContext();
                            c.Response.StatusCode = c.Request.Url.AbsolutePath == "/toast.png" ? 200 : 404;
                            if (c.Response.StatusCode == 200) c.Response.OutputStream.Write(png, 0, png.Length);
                            c.Response.Close();
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();

                StartKakao();
                run.Run("add ToastButton");
                ToastButton button = Host.Commands.FindObject("ToastButton").GetComponent<ToastButton>();
                // The button stays hidden until an image has been downloaded.
                Assert.False(button.gameObject.activeSelf);
                // The wait gives the download time to finish before the button is checked.
                run.Run("call KakaoPaymentServiceUnity.OnToastButtonAppear " + address + "toast.png", "wait 0.2");
                Assert.True(button.gameObject.activeSelf);
                Assert.Contains("AvocadoAdapter.toastButtonPressed()", run.Run("click ToastButton"));

                // An invalid address hides the button again.
                run.Run("call KakaoPaymentServiceUnity.OnToastButtonAppear not-an-address");
                Assert.False(button.gameObject.activeSelf);
                // A later download that gets 404 hides the button, even though an earlier download
                // succeeded.
                run.Run("call KakaoPaymentServiceUnity.OnToastButtonAppear " + address + "toast.png", "wait 0.2",
                    "call KakaoPaymentServiceUnity.OnToastButtonAppear " + address + "missing.png", "wait 0.2");
                Assert.False(button.gameObject.activeSelf);
            }
        }

        [Fact]
        public void GameStatsReachAvocadoWithTheUid()
        {
            StartKakao();
            string started = run.output.ToString();
            // init must print before log_login. If log_login is missing, IndexOf gives -1 as the
            // upper bound, and the check fails as well.
            Assert.InRange(started.IndexOf("AvocadoAdapter.init("), 0, started.IndexOf("AvocadoAdapter.log_login(kakao-user-1, "));
            // Picks level 1 on Normal, buys a Shuffle and invites x3. 20/-6/14 is starting rubies,
            // change and final rubies, the same start/delta/final form the reporter test uses.
            string shown = run.Run("wait 0.5", "call DifficultySelectorPopup.ShowPopup 1 null", "click Normal",
                "call BuySpellPopup.ShowPopup Shuffle false", "call BuySpellPopup.Buy", "call KakaoPaymentServiceUnity.InviteFriend x3");
            Assert.Contains("AvocadoAdapter.log_item_purchase(kakao-user-1, Shuffle, 1, Shuffle/3/3, 20/-6/14)", shown);
            Assert.Contains("AvocadoAdapter.log_player_invited(kakao-user-1, x3/2/1, 1)", shown);
        }

        /// <summary>
        /// A GameStat subclass the reporter has no format for. The reporter test uses it to check
        /// that such a stat prints no Java call.
        /// </summary>
        class UnknownStat : GameStat
        {
        }

        [Fact]
        public void ReporterWritesEachStatInItsFormatAndDropsOthers()
        {
            StartKakao();
            run.Run("wait 0.3");
            // A win adds stars after the score (3/900/2), while a failure leaves them out (3/10).
            // Ruby and gold groups are start/delta/final, and 0 is printed where no delta is set
            // (5/0/5, 30/0/30). Payment deltas carry a sign (+100).
            var stats = new Dictionary<GameStat, string> {
                { new LevelStat { win = true, indexTotal = 3, score = 900, stars = 2, startingRubies = 5, deltaRubies = -1, finalRubies = 4 }, "log_level_win(kakao-user-1, 3/900/2, 5/-1/4)" },
                { new LevelStat { indexTotal = 3, score = 10, startingRubies = 5, finalRubies = 5 }, "log_level_failed(kakao-user-1, 3/10, 5/0/5)" },
                { new UnregisterStat { maxLevel = 7, goldAmount = 30 }, "log_unregister(kakao-user-1, 7, 30/0/30)" },
                { new PurchaseEventStat { productId = "rubies_100", orderId = "o1", localizedPrice = "$1", maxLevelIndex = 2, startAmount = 1, deltaAmount = 100, finalAmount = 101 }, "log_payment(kakao-user-1, rubies_100, o1, $1, 2, 1/+100/101)" },
                { new ActivateBooster { indexTotal = 2, boosterName = "Joker", usedAmount = 1, finalAmount = 0, startingRubies = 3, finalRubies = 3 }, "log_item_use(kakao-user-1, 2, Joker/1/0, 3/0/3)" },
                { new StartLevelStat { level = 2, maxLevel = 3, livesDelta = -1, livesCount = 4, goldStart = 9, goldFinal = 9 }, "log_level_start(kakao-user-1, 2, 3, LIVES/-1/4, 9/0/9)" },
                { new UnknownStat(), null } };
            foreach (KeyValuePair<GameStat, string> pair in stats)
            {
                // Clearing the output per stat makes each check see only that stat's call.
                run.output.GetStringBuilder().Clear();
                StatisticCollector.Report(pair.Key);
                string printed = run.output.ToString();
                if (pair.Value == null) Assert.DoesNotContain("AndroidJavaClass", printed);
                else Assert.Contains("AvocadoAdapter." + pair.Value, printed);
            }
        }

        [Fact]
        public void ReportsABugToTheFaqAndTheServer()
        {
            // These device values are filled into the FAQ URL that opening the bug report builds.
            Environment.SetEnvironmentVariable("DEVICE_MODEL", "SM-G930");
            Environment.SetEnvironmentVariable("DEVICE_OS", "Android7");
            Environment.SetEnvironmentVariable("ANDROID_RELEASE", "7.0");
            StartKakao();
            string opened = run.Run("wait 0.3", "call ReportBugPopup.ShowPopup");
            Assert.Contains("Application.OpenURL " + The.config.faqUrl + "?consultCn=kakao-user-1&consultUserPinId=&device=SM-G930&osType=Android7&osVersion=7.0&gameVersion=1.0.0", opened);

            // The preloaded instance is kept so the test can check afterwards that sending the
            // report closes it.
            ReportBugPopup popup = (ReportBugPopup)PrefabLibrary.GetPreloadedPopup(typeof(ReportBugPopup));
            popup.StartAnimation();
            // CopyUid puts the Kakao uid on the clipboard. SendReport adds the typed message to
            // the server's support list and closes the popup.
            run.Run("type message The level froze", "call ReportBugPopup.CopyUid", "call ReportBugPopup.SendReport", "wait 0.5");
            Assert.Equal("kakao-user-1", NGUITools.clipboard);
            Assert.Equal("The level froze", (string)run.ServerData()["support"].Last["message"]);
            Assert.DoesNotContain(popup, IngamePopup.popups);
        }
    }
}
