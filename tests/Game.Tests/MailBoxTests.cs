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
                Assert.False(MailBox.Add(new GiftResponse { id = "g1", uid = "other", type = GiftType.GIFT }));
                Assert.Equal(1, MailBox.Count());
            }
        }
    }
}
