/*
 * Exercises scene and popup widgets inside a started GameRun. It covers background parallax and
 * flare, beam colour, world-target following, auto-focus pulsing and bot clicks, and staggered
 * button scaling. It also covers the gift countdown, campaign selection and scrolling, and how
 * several popups lay out, confirm or fall back. Widgets are made through script commands,
 * Placeholder.Create or plain GameObjects, and time is advanced with "wait". Results are read from
 * the "show" text, component state and IngamePopup.popups; Started hands each test a run already
 * past Start, disposed by its using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.GameRun;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class SceneWidgetTests
    {
        static GameRun Started()
        {
            GameRun run = new GameRun();
            run.Start();
            return run;
        }

        [Fact]
        public void BackgroundFollowsTheCameraByItsScaleAndDimsTheFlare()
        {
            using (GameRun run = Started())
            {
                // A camera at x 10 with a background scale of 0.5 puts the background at 10 × 0.5
                // = 5.
                string shown = run.Run("add Background", "set Background.scale 0.5", "set Background.cam.orthographicSize 10",
                    "set Background.cam.transform.position 10,0,0", "wait 0.1", "show");
                Assert.Contains("object Background at (5.0, 0.0, 0.0)", shown);
                // Turned off and on again, it keeps its place.
                Background background = Object.FindObjectOfType<Background>();
                background.gameObject.SetActive(false);
                background.gameObject.SetActive(true);
                Assert.Contains("object Background at (5.0, 0.0, 0.0)", run.Run("wait 0.1", "show"));
                // The camera is 0.78125 of the way across the layer's range.
                Assert.Equal(0.4375f, Object.FindObjectOfType<Background>().flare.brightness, 3);
            }
        }

        [Fact]
        public void NestedBackgroundsFollowingTheMouseAreAnError()
        {
            using (GameRun run = Started())
            {
                // Two placeholder backgrounds, the second parented under the first and set to
                // follow the mouse.
                Background outer = (Background)Placeholder.Create(typeof(Background));
                Background inner = (Background)Placeholder.Create(typeof(Background));
                inner.transform.SetParent(outer.transform, false);
                inner.MouseReact = true;
                run.Run("wait 0.1");
                // Init on the inner one throws a plain Exception that names the nesting.
                Exception e = Assert.Throws<Exception>(() => inner.Init());
                Assert.Contains("Nested background components", e.Message);
            }
        }

        [Fact]
        public void BeamColorSwitchingSetsTheSpriteAndTheAnimatorColour()
        {
            using (GameRun run = Started())
            {
                GameObject go = new GameObject("beam");
                SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
                Animator animator = new GameObject("anim").AddComponent<Animator>();
                animator.transform.SetParent(go.transform, false);
                BeamColorSwitching beam = go.AddComponent<BeamColorSwitching>();
                // Two sprites make index 1 valid; the animator sits on a child object and still
                // receives the color value.
                beam.sprites = new List<Sprite> { new Sprite(), new Sprite() };
                beam.SwitchSprite(1);
                Assert.Same(beam.sprites[1], renderer.sprite);
                Assert.Equal(1, animator.GetInteger("color"));
            }
        }

        [Fact]
        public void FollowWorldTargetFollowsAndHidesWithItsTarget()
        {
            using (GameRun run = Started())
            {
                // The target is unparented so that its position is in world space, and the
                // follower moves onto it.
                string shown = run.Run("add FollowWorldTarget", "set FollowWorldTarget.target.parent null",
                    "set FollowWorldTarget.target.position 3,2,0", "wait 0.1", "show");
                Assert.Contains("object FollowWorldTarget at (3.0, 2.0, 0.0)", shown);
                FollowWorldTarget follower = Object.FindObjectOfType<FollowWorldTarget>();
                // A child marker shows whether the follower's content is hidden while the target
                // is inactive.
                GameObject marker = new GameObject("marker");
                marker.transform.SetParent(follower.transform, false);
                follower.target.gameObject.SetActive(false);
                run.Run("wait 0.1");
                Assert.False(marker.activeInHierarchy);
                // It shows again, where the target now is, once the target is back.
                follower.target.position = new Vector3(1, 4, 0);
                follower.target.gameObject.SetActive(true);
                run.Run("wait 0.1");
                Assert.True(marker.activeInHierarchy);
                Assert.Equal(new Vector3(1, 4, 0), follower.transform.position);
            }
        }

        [Fact]
        public void AutoFocusPulsesAfterFiveSecondsAndIsAddedOnce()
        {
            using (GameRun run = Started())
            {
                run.Run("call SmallItemPopup.ShowPopup Ruby \"Five rubies\"", "call AutoFocusButton.Set CloseButton");
                GameObject button = Popup<SmallItemPopup>().CloseButton.gameObject;
                // Set on a button that already has the component returns that component instead of
                // adding another.
                Assert.Same(button.GetComponent<AutoFocusButton>(), AutoFocusButton.Set(button));
                Assert.Single(button.GetComponents<AutoFocusButton>());
                GameObject target = button.GetComponent<UIButton>().tweenTarget;
                // There is no pulse yet at 4.5 seconds; by 5.1 a ping-pong scale to 1.1 has been
                // added to the button's tween target.
                run.Run("wait 4.5");
                Assert.Null(target.GetComponent<TweenScale>());
                run.Run("wait 0.6");
                TweenScale tween = target.GetComponent<TweenScale>();
                Assert.Equal(UITweener.Style.PingPong, tween.style);
                Assert.Equal(Vector3.one * 1.1f, tween.to);
                // Without the bot flag the pulse never clicks, so the popup is still open three
                // seconds later.
                run.Run("wait 3");
                Assert.Contains(Popup<SmallItemPopup>(), IngamePopup.popups);
            }
        }

        [Fact]
        public void ForTheBotTheTweenEndClicksTheButtonUnlessRemoved()
        {
            using (GameRun run = Started())
            {
                // With the bot flag set, the focused close button is clicked within 1.2 seconds
                // and the popup closes.
                run.Run("set GlobalSetup.bot true", "call SmallItemPopup.ShowPopup Ruby \"Five rubies\"", "call AutoFocusButton.Set CloseButton", "wait 1.2");
                Assert.DoesNotContain(Popup<SmallItemPopup>(), IngamePopup.popups);

                run.Run("call SmallItemPopup.ShowPopup Ruby \"Five rubies\"", "call AutoFocusButton.Set CloseButton", "wait 0.7");
                AutoFocusButton focus = Popup<SmallItemPopup>().CloseButton.GetComponent<AutoFocusButton>();
                // RemoveAutofocus is not public, so reflection calls it. Afterwards no click comes
                // and the component is gone.
                typeof(AutoFocusButton).GetMethod("RemoveAutofocus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(focus, null);
                run.Run("wait 1");
                Assert.Contains(Popup<SmallItemPopup>(), IngamePopup.popups);
                Assert.Null(Popup<SmallItemPopup>().CloseButton.GetComponent<AutoFocusButton>());
            }
        }

        [Fact]
        public void ButtonsBounceInOneAfterAnotherThenBreathe()
        {
            using (GameRun run = Started())
            {
                ButtonScaling.ResetDelay();
                ButtonScaling first = (ButtonScaling)Placeholder.Create(typeof(ButtonScaling));
                ButtonScaling second = (ButtonScaling)Placeholder.Create(typeof(ButtonScaling));
                // The second button starts at scale zero with a 0.07-second delay and is fully
                // grown by 1.5 seconds.
                Assert.Equal(Vector3.zero, second.transform.localScale);
                Assert.Equal(0.07f, second.GetComponent<TweenScale>().delay, 3);
                run.Run("wait 1.5");
                Assert.Equal(Vector3.one, second.transform.localScale);
                // The first button is wrapped in a parent named ButtonScaling_parentScale, whose
                // scale keeps moving between 1 and 1.01 after the bounce.
                Transform parent = first.transform.parent;
                Assert.Equal("ButtonScaling_parentScale", parent.name);
                Vector3 before = parent.localScale;
                run.Run("wait 0.1");
                Assert.NotEqual(before, parent.localScale);
                Assert.InRange(parent.localScale.x, 1f, 1.01f);
            }
        }

        [Fact]
        public void GiftTimerShowsZeroAndRestartsItsCheck()
        {
            using (GameRun run = Started())
            {
                // A new gift timer reads 00:00. Its sync action then runs once per 15.2-second
                // wait, so the check restarts after each end.
                Assert.Contains("object GiftTimer label=\"00:00\"", run.Run("add GiftTimer", "show"));
                int ends = 0;
                Object.FindObjectOfType<CountDown>().SetSyncAction(() => ends++);
                run.Run("wait 15.2");
                Assert.Equal(1, ends);
                run.Run("wait 15.2");
                Assert.Equal(2, ends);
            }
        }

        [Fact]
        public void CampaignScreenCentresTheCurrentCampaignAndPlaysMapMusic()
        {
            using (GameRun run = Started())
            {
                // Showing the screen for SecondCampaign plays map music and sets progress to 0.25;
                // closing it clears the music.
                Assert.Contains("Music: Map", run.Run("call CampaignSelectionScreen.ShowPopup SecondCampaign"));
                CampaignSelectionScreen screen = Popup<CampaignSelectionScreen>();
                Assert.Contains(screen, IngamePopup.popups);
                Assert.Equal(0.25f, screen.progress.value);
                Assert.Equal(MusicTrackKind.Map, Music.current);
                run.Run("click CloseButton");
                Assert.Null(Music.current);
                // A locked campaign offers its unlock popup instead of its map.
                string said = run.Run("call CampaignSelectionScreen.ShowPopup Update", "wait 0.1", "click scalePanel");
                Assert.DoesNotContain("Scene load: Map", said);
                Assert.Contains(Popup<CampaignUnlockPopup>(), IngamePopup.popups);
            }
        }

        [Fact]
        public void CampaignScrollRoundsToTheNearestButtonAndScalesNeighbours()
        {
            using (GameRun run = Started())
            {
                Campaign started = Campaign.None;
                CampaignSelectionScreen.ShowPopup(Campaign.SecondCampaign, c => started = c);
                CampaignSelectionScreen screen = Popup<CampaignSelectionScreen>();
                // Turns on neighbour resizing, then scrolls four times without moving; progress
                // stays at 0.25.
                screen.prevNextSizeChange = true;
                run.Run("wait 0.1");
                for (int i = 0; i < 4; i++) screen.NotifyScroll();
                Assert.Equal(0.25f, screen.progress.value);
                // At 0.65, button 3 is the one enabled and button 1 gets auto-focus. Button 3's
                // scale sits one fifth of the way from the small to the big size.
                screen.progress.value = 0.65f;
                screen.NotifyScroll();
                Assert.False(screen.campaignButtonList[2].scalePanel.isEnabled);
                Assert.True(screen.campaignButtonList[3].scalePanel.isEnabled);
                Assert.NotNull(screen.campaignButtonList[1].GetComponent<AutoFocusButton>());
                float near = screen.smallerSizeScale + (screen.biggerSizeScale - screen.smallerSizeScale) * 0.2f;
                Assert.Equal(near, screen.campaignButtonList[3].scalePanel.transform.localScale.x, 3);
                // At the far end the right arrow hides and the left one shows. Clicking the
                // enabled button starts Update through the callback and closes the screen.
                screen.progress.value = 1f;
                screen.NotifyScroll();
                Assert.False(screen.rightButton.activeSelf);
                Assert.True(screen.leftButton.activeSelf);
                run.Run("click scalePanel");
                Assert.Equal(Campaign.Update, started);
                Assert.DoesNotContain(screen, IngamePopup.popups);
            }
        }

        [Fact]
        public void WithOneCampaignTheHighestStartsAtOnce()
        {
            using (GameRun run = Started())
            {
                // The first gating skin leaves a single campaign, so showing the screen loads the
                // FirstCampaign map at once with no popup.
                run.Run("set The.config.skin " + GameRun.GatingSkins()[0]);
                string said = run.Run("call CampaignSelectionScreen.ShowPopup FirstCampaign");
                Assert.Contains("Scene load: Map FirstCampaign", said);
                Assert.Empty(IngamePopup.popups);
            }
        }

        [Fact]
        public void SmallItemPopupMovesALoneHeaderAndConfirmsOnlyWithLabelAndAction()
        {
            using (GameRun run = Started())
            {
                // With only a header, the text moves into the description, the name line hides and
                // only a Close button remains.
                run.Run("call SmallItemPopup.ShowPopup Gift \"Only header\"");
                SmallItemPopup popup = Popup<SmallItemPopup>();
                Assert.Equal("Only header", popup.PopupDescr.text);
                Assert.False(popup.PopupName.gameObject.activeSelf);
                Assert.False(popup.ConfirmButton.gameObject.activeSelf);
                Assert.Equal("Close", popup.CancelLabel.text);
                bool confirmed = false;
                // Showing again with a confirm label and an action reuses the same popup. The
                // header returns, and Take runs the action and closes the popup.
                SmallItemPopup.ShowPopup("IconGift", "Head", "Text", "Take", () => confirmed = true, "Later");
                Assert.True(popup.ConfirmButton.gameObject.activeSelf);
                Assert.True(popup.PopupName.gameObject.activeSelf && popup.HeaderPanel.gameObject.activeSelf);
                Assert.Equal("Take", popup.ConfirmLabel.text);
                run.Run("click ConfirmButton");
                Assert.True(confirmed);
                Assert.DoesNotContain(popup, IngamePopup.popups);
            }
        }

        [Fact]
        public void BigConfirmPopupHidesTheSecondButtonAndCentresClose()
        {
            using (GameRun run = Started())
            {
                BigConfirmPopup popup = Popup<BigConfirmPopup>();
                // Moves Close off centre before a header-only showing. Hiding the confirm button
                // centres Close on x and keeps its y, and a later showing with an action restores
                // x 50.
                popup.CloseButton.transform.localPosition = new Vector3(50, -20, 0);
                run.Run("call BigConfirmPopup.ShowPopup \"Big header\"");
                Assert.False(popup.ConfirmButton.gameObject.activeSelf);
                Assert.Equal(new Vector3(0, -20, 0), popup.CloseButton.transform.localPosition);
                int pressed = 0;
                BigConfirmPopup.ShowPopup("Again", "Go", () => pressed++);
                Assert.True(popup.ConfirmButton.gameObject.activeSelf);
                Assert.Equal(new Vector3(50, -20, 0), popup.CloseButton.transform.localPosition);
                run.Run("click ConfirmButton");
                Assert.Equal(1, pressed);
            }
        }

        [Fact]
        public void MenuSettingsFallsBackToSettingsThenTheLanguagePicker()
        {
            using (GameRun run = Started())
            {
                // Each prefab removal moves the fallback one step: menu settings, then settings,
                // then the language picker.
                List<IngamePopup> prefabs = PrefabLibrary.config.Popups;
                run.Run("call MenuSettingsPopup.ShowPopup");
                Assert.IsType<MenuSettingsPopup>(IngamePopup.popups.Single());
                run.Run("click CloseButton");
                prefabs.RemoveAll(p => p is MenuSettingsPopup);
                run.Run("call MenuSettingsPopup.ShowPopup");
                Assert.IsType<SettingsPopup>(IngamePopup.popups.Single());
                run.Run("click CloseButton");
                prefabs.RemoveAll(p => p is SettingsPopup);
                run.Run("call MenuSettingsPopup.ShowPopup");
                Assert.IsType<LanguagePickerPopup>(IngamePopup.popups.Single());
            }
        }

        [Fact]
        public void PopupBlockedClosesTheWaitingPopupAndTheGameCanShowItsEnd()
        {
            using (GameRun run = Started())
            {
                // A running waiting-for-share popup is closed when the blocked popup opens,
                // leaving that as the only popup. After it closes, the completed-game popup shows
                // alone.
                Popup<WaitingForSharePopup>().StartAnimation();
                run.Run("call PopupBlockedPopup.ShowPopup Chrome");
                Assert.IsType<PopupBlockedPopup>(IngamePopup.popups.Single());
                run.Run("click CloseButton", "call CompletedGamePopup.ShowPopup");
                Assert.IsType<CompletedGamePopup>(IngamePopup.popups.Single());
            }
        }
    }
}
