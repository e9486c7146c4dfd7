/*
 * Checks the static MailBox gift store: duplicate ids are refused, gifts persist across restarts,
 * the store holds at most 30 gifts, and gifts expire. Each test starts a GameRun and calls
 * run.Start again to restart. Gifts added before a restart are expected back unless they were
 * removed, cleaned or expired.
 */
using Xunit;

namespace Game.Tests
{
    public class MailBoxTests
    {
        [Fact]
        public void RefusesAGiftWhoseIdItHoldsAlready()
        {
            using (GameRun run = new GameRun())
            {
                run.Start();
                GiftResponse gift = new GiftResponse { id = "g1", uid = "friend", type = GiftType.LIFE };
                Assert.True(MailBox.Add(gift));
                // The same id is refused even with another sender and type, so the id alone
                // decides.
                Assert.False(MailBox.Add(new GiftResponse { id = "g1", uid = "other", type = GiftType.GIFT }));
                Assert.Equal(1, MailBox.Count());
            }
        }

        [Fact]
        public void AGiftStaysThroughARestartUntilItIsRemoved()
        {
            using GameRun run = new GameRun();
            run.Start();
            run.Run("call MailBox.Add {\"_t\":\"GiftResponse\",\"id\":\"g1\",\"uid\":\"friend-1\",\"type\":\"LIFE\"}",
                "call MailBox.Add {\"_t\":\"GiftResponse\",\"id\":\"g2\",\"uid\":\"friend-2\",\"type\":\"GIFT\"}");
            run.Start();
            Assert.Contains("= 2", run.Run("call MailBox.Count"));
            // Removing by id succeeds once. The second call finds nothing.
            Assert.True(MailBox.RemoveByGiftResponse(new GiftResponse { id = "g1" }));
            Assert.False(MailBox.RemoveByGiftResponse(new GiftResponse { id = "g1" }));
            Assert.True(MailBox.RemoveByMailboxItem(MailBox.GetItems()[0]));
            Assert.Equal(0, MailBox.Count());
        }

        [Fact]
        public void HoldsThirtyGifts()
        {
            using GameRun run = new GameRun();
            run.Start();
            for (int i = 0; i < 30; i++) Assert.True(MailBox.Add(new GiftResponse { id = "g" + i, uid = "friend" }));
            // The 31st gift is refused, and the count stays at 30.
            Assert.False(MailBox.Add(new GiftResponse { id = "g30", uid = "friend" }));
            Assert.Equal(30, MailBox.Count());
        }

        [Fact]
        public void AGiftExpiresThreeDaysAfterItArrives()
        {
            using GameRun run = new GameRun();
            run.Start();
            MailBox.Add(new GiftResponse { id = "old", uid = "friend" });
            MailBox.Add(new GiftResponse { id = "new", uid = "friend" });
            // expires is in Unix milliseconds. 259200000 ms is 72 hours, and the lower bound
            // leaves one minute (60000 ms) for timing.
            Assert.InRange(MailBox.GetItems()[0].expires - Utils.UnixTimeMillis(), 259140000, 259200000);
            // An expiry 1 ms in the past makes Count skip the gift at once, and the restart drops
            // it from storage.
            MailBox.GetItems()[0].expires = Utils.UnixTimeMillis() - 1;
            Assert.Equal(1, MailBox.Count());
            run.Start();
            Assert.Equal("new", MailBox.GetItems()[0].id);
            MailBox.CleanAll();
            Assert.Equal(0, MailBox.Count());
            // A gift added after the clean comes back alone.
            MailBox.Add(new GiftResponse { id = "later", uid = "friend" });
            run.Start();
            Assert.Equal("later", Assert.Single(MailBox.GetItems()).id);
        }
    }
}
