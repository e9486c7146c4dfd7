/*
 * Round-trips saved records through JSON and checks the results. A MailboxItem written out and
 * read back by its "_t" hint gives the same text. Unknown or null hints give null and are logged.
 * Unset SaveLogInfo fields are left out, and a pint survives its save encryption. Challenge expiry
 * depends on how the challenge was made.
 */
using System;
using Boomlagoon.JSON;
using Xunit;

namespace Game.Tests
{
    public class RecordTests
    {
        [Fact]
        public void ARecordTheGameReadsComesBackFromItsOwnJson()
        {
            using GameRun run = new GameRun();
            run.Start();
            MailboxItem item = new MailboxItem("g3", GiftType.MESSAGE, "friend-1", "{\"items\":[{\"type\":\"RUBIES\",\"amount\":3,\"item\":\"\"}],\"message\":\"Hi\"}", 1797439608400L);
            JsonObject json = item.SerializeJson();
            // The text is parsed again and decoded by the type hint stored under _t.
            // Re-serializing must then give identical text, so every field, including the nested
            // data string and the millisecond time, survives the trip.
            object back = AutoJsonDecoder.DeserializeJson(JsonObject.Parse(json.ToString()), json.GetString("_t"));
            Assert.IsType<MailboxItem>(back);
            Assert.Equal(json.ToString(), ((MailboxItem)back).SerializeJson().ToString());
        }

        [Fact]
        public void AnUnknownHintGivesNullAndZeroFieldsAreLeftOut()
        {
            using GameRun run = new GameRun();
            run.Start();
            Assert.Null(AutoJsonDecoder.DeserializeJson(new JsonObject(), "Nothing"));
            Assert.Null(AutoJsonDecoder.DeserializeJson(new JsonObject(), null));
            Assert.Contains("Unknown type hint Nothing", run.output.ToString());
            // Only description is set, so the written object holds just _t and description.
            SaveLogInfo log = SaveLogInfo.Deserialize(new SaveLogInfo { description = "d" }.Serialize());
            Assert.Equal("{\"_t\":\"SaveLogInfo\",\"description\":\"d\"}", log.Serialize());
            Assert.Equal(42, (int)pint.Parse(new JSONValue(((pint)42).EncryptForSave())));
        }

        [Fact]
        public void AChallengeWithoutADateCountsAsExpired()
        {
            // Read from JSON with no date, the challenge counts as expired. Built with null dates
            // it does not, and a date one minute past expires it.
            Assert.True(Challenge.Deserialize("{\"_t\":\"Challenge\",\"campaign\":\"FirstCampaign\"}").IsExpired());
            Assert.False(new Challenge(1, Campaign.FirstCampaign, 5, null, null).IsExpired());
            Assert.True(new Challenge(1, Campaign.FirstCampaign, 5, null, DateTime.Now.AddMinutes(-1)).IsExpired());
        }
    }
}
