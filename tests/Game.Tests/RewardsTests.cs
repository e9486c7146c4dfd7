/*
 * Drives rewards, gifts, the mailbox, friend requests, invites and gift cards through a GameRun.
 * Results are read from Wealth, MailBox, Friends, progress and the served data. Most tests start
 * either a plain run or, through Kakao, one with a friend list and served player data into which
 * extra bonuses or gifts are spliced; GiftsFor then reads what the game sent to each friend.
 * Popups are opened and clicked with run.Run script commands, and the "show" output is matched as
 * text. Dispose clears the friend variable and the native extension after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RewardsTests : IDisposable
    {
        /// <summary>
        /// Served players: the local account with an empty record, and two friends whose names are
        /// the ones the popups below must print.
        /// </summary>
        const string Players = "\"players\":{\"kakao-user-1\":{},\"friend-1\":{\"name\":\"Mina\"},\"friend-2\":{\"name\":\"Joon\"}}";
        /// <summary>
        /// Two entries of the form uid:name:app, matching the two named players above.
        /// </summary>
        const string TwoFriends = "friend-1:Mina:app,friend-2:Joon:app";

        /// <summary>
        /// Wraps Players and data in one JSON object, so data must be empty or begin with a comma.
        /// For example, data of ,"gifts":{...} gives {"players":{...},"gifts":{...}}.
        /// </summary>
        static GameRun Kakao(string friends, string data = "")
        {
            GameRun run = new GameRun();
            run.StartKakao(friends, "{" + Players + data + "}", null, 1f);
            return run;
        }

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards. Each test here
        /// therefore ends by deleting KAKAO_FRIENDS (a null value removes the variable) and
        /// resetting the native extension.
        /// </summary>
        public void Dispose()
        {
            Environment.SetEnvironmentVariable("KAKAO_FRIENDS", null);
            KakaoNativeExtension.Reset();
        }

        static JToken GiftsFor(GameRun run, string uid)
        {
            // Returns the gifts the served data holds for that uid. The JObject indexer yields
            // null for a uid with no entry, which the decline test relies on.
            return run.ServerData()["gifts"][uid];
        }

        /// <summary>
        /// Every bonus built here has the fixed id b; only the bonus type, reward type, amount and
        /// optional booster vary.
        /// </summary>
        static BonusResponse Bonus(BonusType bonusType, RewardType rewardType, int amount, string booster = null)
        {
            return new BonusResponse { id = "b", bonusType = bonusType, rewardType = rewardType, amount = amount, booster = booster };
        }

        [Fact]
        public void RubyBonusShowsItsPopupWithTheIconText()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                // Shows a one-time 5-ruby bonus through a script call whose last argument is null;
                // the output must name the ruby popup and the amount with its icon text.
                string shown = run.Run("call RewardHelper.ShowPopup {\"_t\":\"BonusResponse\",\"id\":\"b1\",\"bonusType\":\"ONE_TIME\",\"rewardType\":\"RUBIES\",\"amount\":5} null", "show");
                Assert.Contains("popup BonusPopupRuby", shown);
                Assert.Contains("5 [ruby]", shown);
                // An unlimited-lives bonus names its hours and lasts them.
                Auth.loginData.bonuses.Add(Bonus(BonusType.ONE_TIME, RewardType.UNLIMITED_LIVES, 3));
                GlobalLogic.ShowGiftsAndBonusesPopup();
                Assert.Contains("PopupDescr label=\"3 hours of unlimited lives\"", run.Run("show"));
                Assert.True(Wealth.IsUnlimitedLives());
            }
        }

        [Fact]
        public void ProcessPaysLivesAndBoostersButNotGoldStarsOrItems()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                // Spends two lives, so the single life paid below nets minus one and gives the
                // asserted 4.
                Wealth.Consume(WealthType.LIVES, 2, TransactionType.LifeGift);
                RewardHelper.Process(RewardType.LIFE, 1, null, null);
                RewardHelper.Process(RewardType.BOOSTER, 2, "Killer", null);
                // Gold, stars and an item are passed too. The asserts show none of them changes
                // wealth: rubies stay at the run's 20, and the ring is not granted.
                RewardHelper.Process(RewardType.GOLD, 50, null, null);
                RewardHelper.Process(RewardType.STARS, 5, null, null);
                RewardHelper.Process(RewardType.ITEM, 1, null, "RubyRing");
                Assert.Equal(4, Wealth.Get(WealthType.LIVES));
                Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
                Assert.Equal(2, GlobalLogic.GetBoosterCount(SpellKind.Killer));
                Assert.False(Wealth.HasArtifact(ArtifactKind.RubyRing));
            }
        }

        [Fact]
        public void LoginBonusThenEachGiftThenTheMassGiftRequest()
        {
            // The local account is served one 5-ruby bonus and two gifts: a life from friend-1,
            // and a GIFT from friend-2 that reads as a request for a life.
            using (GameRun run = Kakao(TwoFriends,
                ",\"bonuses\":{\"kakao-user-1\":[{\"_t\":\"BonusResponse\",\"id\":\"b1\",\"bonusType\":\"ONE_TIME\",\"rewardType\":\"RUBIES\",\"amount\":5}]}" +
                ",\"gifts\":{\"kakao-user-1\":[{\"_t\":\"GiftResponse\",\"id\":\"g1\",\"uid\":\"friend-1\",\"type\":\"LIFE\"},{\"_t\":\"GiftResponse\",\"id\":\"g2\",\"uid\":\"friend-2\",\"type\":\"GIFT\"}]}"))
            {
                // The bonus popup comes first, and its rubies are already counted: 20 + 5 = 25.
                Assert.Contains("popup BonusPopupRuby", run.Run("show"));
                Assert.Equal(25, Wealth.Get(WealthType.RUBIES));
                // Each close brings the next popup in order: the received life, then the request,
                // then the mass-gift offer, and after it none.
                Assert.Contains("Mina sent you a life", run.Run("click CloseButton", "show"));
                Assert.Contains("Joon asks you for a life", run.Run("click CloseButton", "show"));
                Assert.Contains("popup SendMassGiftPopup", run.Run("click CloseButton", "show"));
                Assert.DoesNotContain("popup", run.Run("click CloseButton", "show"));
                // Both gifts end up in the mailbox, and none stays pending with Friends.
                Assert.Equal(2, MailBox.Count());
                Assert.Equal(0, Friends.GiftCount());
            }
        }

        [Fact]
        public void RubyBonusIsCreditedOnlyWithLocalWealth()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                // Replaces the login data with two ruby bonuses, 5 and 7.
                Auth.loginData = new PlayerInfoResponse { bonuses = new List<BonusResponse> { Bonus(BonusType.ONE_TIME, RewardType.RUBIES, 5), Bonus(BonusType.ONE_TIME, RewardType.RUBIES, 7) } };
                // With localWealth off the popup opens, but rubies stay at 20.
                The.partnerSetup.currentPartnerConfig.localWealth = false;
                GlobalLogic.ShowGiftsAndBonusesPopup();
                Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
                // Once localWealth is on, closing the popup leaves both bonuses credited: 20 + 5 +
                // 7 = 27.
                The.partnerSetup.currentPartnerConfig.localWealth = true;
                run.Run("click CloseButton");
                Assert.Equal(27, Wealth.Get(WealthType.RUBIES));
            }
        }

        [Fact]
        public void GiftAlreadyInTheMailboxIsNotShownAgainNorInAGameScene()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                // g1 is put in the mailbox before Friends receives it again alongside a new g2.
                GiftResponse gift = new GiftResponse { id = "g1", uid = "friend-1", type = GiftType.LIFE };
                MailBox.Add(gift);
                Friends.SetGifts(new List<GiftResponse> { gift, new GiftResponse { id = "g2", uid = "friend-1", type = GiftType.LIFE } });
                // Inside a loaded level the call shows nothing and leaves both pending gifts in
                // place.
                The.scenesLogic.LoadLevel(The.config.allLevelsPrefab.Levels[0]);
                GlobalLogic.ShowGiftsAndBonusesPopup();
                Assert.Equal(2, Friends.GiftCount());
                The.scenesLogic.QuitGame();
                // Back out of the level, no popup appears and the pending count drops to 1.
                GlobalLogic.ShowGiftsAndBonusesPopup();
                Assert.Empty(IngamePopup.popups);
                Assert.Equal(1, Friends.GiftCount());
            }
        }

        [Fact]
        public void MailboxAcceptPaysLivesMessagesAndAnswersRequests()
        {
            using (GameRun run = Kakao(TwoFriends))
            {
                // Spends two lives, so the accepted life gift nets the asserted 4 below.
                Wealth.Consume(WealthType.LIVES, 2, TransactionType.LifeGift);
                MailBox.Add(new GiftResponse { id = "g1", uid = "friend-1", type = GiftType.LIFE });
                MailBox.Add(new GiftResponse { id = "g2", uid = "friend-2", type = GiftType.GIFT });
                // A message carrying 1 key, 3 rubies and 2 of unlimited lives. Its rubies give 20
                // + 3 = 23, and the last item turns unlimited lives on.
                MailBox.Add(new GiftResponse { id = "g3", uid = "friend-1", type = GiftType.MESSAGE, data = "{\"items\":[{\"type\":\"KEYS\",\"amount\":1},{\"type\":\"RUBIES\",\"amount\":3,\"item\":\"\"},{\"type\":\"UNLIMITED_LIVES\",\"amount\":2}]}" });
                // Opens, closes and reopens the mailbox before showing it, so the check covers a
                // reopened list.
                string shown = run.Run("call MailBoxPopup.ShowPopup", "click CloseButton", "call MailBoxPopup.ShowPopup", "show");
                Assert.Contains("label=\"+1\"", shown);
                // Opened again, it lists each gift once.
                Assert.Single(shown.Split('\n'), l => l.Contains("Please send me a life"));
                // Accepting with nothing checked only warns.
                Assert.Contains("Have to check at least one gift!", run.Run("click acceptButton", "show"));
                // Closes the warning, selects all and accepts. The wait gives the payouts and the
                // reply time to land before the asserts.
                run.Run("click CloseButton", "toggle selectAllButton", "click acceptButton", "wait 0.2");
                Assert.Equal(4, Wealth.Get(WealthType.LIVES));
                Assert.Equal(23, Wealth.Get(WealthType.RUBIES));
                Assert.True(Wealth.IsUnlimitedLives());
                Assert.Equal(0, MailBox.Count());
                Assert.Empty(IngamePopup.popups);
                // friend-2's life request is answered by sending friend-2 a LIFE gift.
                Assert.Equal("LIFE", (string)GiftsFor(run, "friend-2")[0]["type"]);
            }
        }

        [Fact]
        public void DeclineRejectsARequestButSendsNothingForAnExpiredOne()
        {
            using (GameRun run = Kakao(TwoFriends))
            {
                // One placeholder row is reused for both items; clicking its close button declines
                // whichever item was set last.
                MailBoxButton row = (MailBoxButton)Placeholder.Create(typeof(MailBoxButton));
                // Its time is one millisecond in the past, so this request has expired and
                // declining it sends nothing to friend-1.
                row.SetItem(new MailboxItem("old", GiftType.GIFT, "friend-1", null, Utils.UnixTimeMillis() - 1));
                Host.Commands.Click(row.close.gameObject);
                // This one expires a minute ahead, so declining it sends friend-2 a REJECT.
                row.SetItem(new MailboxItem("new", GiftType.UNLOCK, "friend-2", null, Utils.UnixTimeMillis() + 60000));
                Host.Commands.Click(row.close.gameObject);
                run.Run("wait 0.2");
                Assert.Null(GiftsFor(run, "friend-1"));
                Assert.Equal("REJECT", (string)GiftsFor(run, "friend-2")[0]["type"]);
            }
        }

        [Fact]
        public void AskForKeysConfirmsByNameAndSendsTheRequests()
        {
            using (GameRun run = Kakao("friend-1:Mina:app"))
            {
                // With a single friend, the confirmation names that friend.
                string shown = run.Run("call AskMassKeysPopup.ShowPopup UNLOCK", "click sendGiftsButton", "show");
                Assert.Contains("Send a request to Mina?", shown);
                run.Run("click ConfirmButton", "wait 0.2");
                Assert.Equal("UNLOCK", (string)GiftsFor(run, "friend-1")[0]["type"]);
                // Mina was asked for keys: she is not asked again this session.
                run.Run("click CloseButton", "call AskMassKeysPopup.ShowPopup UNLOCK");
                Assert.IsType<GiftNotSentInvitePopup>(IngamePopup.popups.Last());
                // For the GIFT type, toggling select-all off leaves no friend picked, so
                // confirming only warns.
                Assert.Contains("Pick at least one friend", run.Run("click CloseButton", "call AskMassGiftPopup.ShowPopup GIFT", "toggle selectAll", "click sendGiftsButton", "click ConfirmButton", "show"));
            }
        }

        [Fact]
        public void AskingAgainChecksOnlyTheFriendsShownForItsType()
        {
            using (GameRun run = Kakao(TwoFriends))
            {
                run.Run("call AskMassGiftPopup.ShowPopup GIFT");
                AskMassGiftPopup popup = GameRun.Popup<AskMassGiftPopup>();
                // Unchecks friend-2 so that only friend-1 is asked.
                popup.existingFriendsPanel.GetComponentsInChildren<FriendButton>().Single(b => b.friendInfo.uid == "friend-2").checkbox.value = false;
                Assert.Contains("Send a request to Mina?", run.Run("click sendGiftsButton", "show"));
                run.Run("click ConfirmButton", "wait 0.2");
                GameRun.Popup<SmallItemPopup>().Close();
                // Mina was asked: the next showing lists Joon alone, and only Joon is asked.
                Assert.Contains("Send a request to Joon?", run.Run("call AskMassGiftPopup.ShowPopup GIFT", "click sendGiftsButton", "show"));
                run.Run("click ConfirmButton", "wait 0.2");
                GameRun.Popup<SmallItemPopup>().Close();
                // friend-1 still holds just the one request.
                Assert.Single(GiftsFor(run, "friend-1"));
                // Both can still be sent lives.
                string shown = run.Run("call AskMassGiftPopup.ShowPopup LIFE", "show");
                Assert.Same(popup, IngamePopup.popups.Last());
                Assert.Contains("label=\"Mina\"", shown);
                Assert.Contains("label=\"Joon\"", shown);
                popup.Close();

                // A button already under the panel is used, checked, and its checkbox counts.
                AskMassKeysPopup keys = GameRun.Popup<AskMassKeysPopup>();
                // Adds a friend button under the keys panel before the popup is shown. The
                // confirmation names it, and once it is unchecked nobody is picked.
                FriendButton placed = NGUITools.AddChild(keys.existingFriendsPanel, keys.extistingFriendButtonPrefab.gameObject).GetComponent<FriendButton>();
                run.Run("call AskMassKeysPopup.ShowPopup UNLOCK");
                Assert.Contains("Send a request to " + placed.friendInfo.name + "?", run.Run("click sendGiftsButton", "show"));
                GameRun.Popup<SmallItemPopup>().Close();
                placed.checkbox.value = false;
                Assert.Contains("Pick at least one friend", run.Run("click sendGiftsButton", "click ConfirmButton", "show"));
            }
        }

        [Fact]
        public void AskingWithNoFriendOffersInvitesAndCloses()
        {
            // An empty friend list leaves the invite popup as the only popup.
            using (GameRun run = Kakao(""))
            {
                AskMassGiftPopup.ShowPopup();
                Assert.Equal("GiftNotSentInvitePopup", IngamePopup.popups.Single().GetType().Name);
            }
        }

        [Fact]
        public void InviteListsTenFriendsAndRecordsTheInvitations()
        {
            // Twelve friends as uid:name entries without the app suffix, named Pal1 to Pal12.
            string friends = string.Join(",", Enumerable.Range(1, 12).Select(i => "inv-" + i + ":Pal" + i));
            using (GameRun run = Kakao(friends))
            {
                // The caller's close action runs on close; showing again replaces the buttons.
                bool closed = false;
                InviteFriendsPopup.ShowPopup(() => closed = true);
                run.Run("click CloseButton");
                Assert.True(closed);
                InviteFriendsPopup.ShowPopup();
                string shown = run.Run("show");
                // Only ten of the twelve are listed, and no invitation is counted yet.
                Assert.Equal(10, shown.Split('\n').Count(l => l.Contains("Pal")));
                Assert.Contains("Invited 0 friends, next reward at 10", shown);
                // Inviting all records the ten listed, and the saved progress now carries the
                // invitations.
                run.Run("click inviteAllButton");
                Assert.Equal(10, The.progress.GetInvitedFriendsCount());
                Assert.Contains("InvitedFriends", PlayerPrefs.GetString("progress"));
            }
        }

        [Fact]
        public void InviteWithoutThePopupQueuesTheSimpleOne()
        {
            using (GameRun run = Kakao("inv-1:Pal"))
            {
                // With the full invite popup gone from the prefabs, showing falls back to the
                // simple popup.
                PrefabLibrary.config.Popups.RemoveAll(p => p is InviteFriendsPopup);
                InviteFriendsPopup.ShowPopup();
                InviteFriendsSimplePopup popup = (InviteFriendsSimplePopup)IngamePopup.popups.Single();
                Host.Commands.Click(popup.inviteButtons.button.gameObject);
                Assert.Equal(1, The.progress.GetInvitedFriendsCount());
            }
        }

        [Fact]
        public void InviteRewardIsPaidOnceEnoughFriendsAreInvited()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                // A button whose event has no config stays off and lets the others sync.
                FriendEventSetup.GetEventConfigs().Remove(BonusKind.TestEvent4);
                InviteEventButton unset = (InviteEventButton)Placeholder.Create(typeof(InviteEventButton));
                unset.eventType = BonusKind.TestEvent4;
                InviteEventButton button = (InviteEventButton)Placeholder.Create(typeof(InviteEventButton));
                button.eventType = BonusKind.VipBonusRubies;
                InviteEventButton.SyncAll();
                Assert.False(unset.button.isEnabled || unset.check.activeSelf);
                Assert.False(button.button.isEnabled);
                // Clicking the disabled button pays nothing: rubies stay at 20, and the button
                // shows its 10-ruby reward.
                run.Run("click button");
                Assert.Equal(20, Wealth.Get(WealthType.RUBIES));
                Assert.Equal("+10", button.eventRubyObject.rubyAmount.text);
                // Fifty invitations are enough to enable the reward.
                for (int i = 0; i < 50; i++) The.progress.InvitedFriends["f" + i] = new FriendInvitation(0, "f" + i);
                InviteEventButton.SyncAll();
                Assert.True(button.button.isEnabled && button.check.activeSelf);
                // Two clicks pay once: 20 + 10 = 30. The button then turns off but stays checked.
                run.Run("click button", "click button");
                Assert.Equal(30, Wealth.Get(WealthType.RUBIES));
                Assert.False(button.button.isEnabled);
                Assert.True(button.check.activeSelf);
            }
        }

        [Fact]
        public void DailyBonusButtonShowsTheChainedBonusOfItsDay()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                // Day 4 is set on the placeholder; the copy made by Instantiate shows that day's
                // bonus of 2 Killers with the booster sprite.
                DailyBonusButton prefab = (DailyBonusButton)Placeholder.Create(typeof(DailyBonusButton));
                prefab.day = 4;
                DailyBonusButton button = UnityEngine.Object.Instantiate(prefab.gameObject).GetComponent<DailyBonusButton>();
                Assert.Equal("2 Killers", button.label.text);
                Assert.Equal("2", button.labelCount.text);
                Assert.Equal("BoosterKiller", button.icon.spriteName);
            }
        }

        [Fact]
        public void GiftCardIsActivatedThroughTheServer()
        {
            using (GameRun run = new GameRun())
            {
                // Serves the gift card code WELCOME, worth a one-time 10-ruby bonus, before the
                // run starts.
                run.Serve("{\"giftcards\":{\"WELCOME\":{\"_t\":\"BonusResponse\",\"id\":\"c1\",\"bonusType\":\"ONE_TIME\",\"rewardType\":\"RUBIES\",\"amount\":10}}}");
                run.Start();
                // Types the code into the message field, activates it and waits. The card popup is
                // replaced by the ruby bonus popup, for 20 + 10 = 30 rubies.
                string shown = run.Run("call GiftCardPopup.ShowPopup null", "type message WELCOME", "call GiftCardPopup.ActivateGiftCard", "wait 0.2", "show");
                Assert.Contains("popup BonusPopupRuby", shown);
                Assert.DoesNotContain("popup GiftCardPopup", shown);
                Assert.Equal(30, Wealth.Get(WealthType.RUBIES));
                // MultipleGiftSentPopup also opens with a null argument, and closing it leaves no
                // popup.
                Assert.Contains("popup MultipleGiftSentPopup", run.Run("click CloseButton", "call MultipleGiftSentPopup.ShowPopup null", "show"));
                Assert.DoesNotContain("popup", run.Run("click CloseButton", "show"));
            }
        }
    }
}
