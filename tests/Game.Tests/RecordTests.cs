using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Boomlagoon.JSON;
using Xunit;

namespace Game.Tests
{
    public class RecordTests
    {
        static readonly object[] Simple = { "", 7, 1234567890123L, true, new DateTime(2030, 5, 6, 7, 8, 9) };

        // A value other than the type's default.
        static object Sample(Type type, string name, int depth)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            foreach (object value in Simple)
            {
                if (value.GetType() == type) return value is string ? name + "-value" : value;
            }
            if (type.IsEnum) return Enum.GetValues(type).GetValue(Enum.GetValues(type).Length - 1);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                list.Add(Sample(type.GetGenericArguments()[0], name, depth));
                return list;
            }
            if (depth > 2 || type.GetConstructor(Type.EmptyTypes) == null || type.GetMethod("SerializeJson", Type.EmptyTypes) == null) return null;
            object record = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = Sample(field.FieldType, field.Name, depth + 1);
                if (value != null) field.SetValue(record, value);
            }
            return record;
        }

        [Fact]
        public void EveryRecordComesBackFromItsOwnJson()
        {
            using GameRun run = new GameRun();
            run.Start();
            int decoded = 0;
            foreach (Type type in typeof(GameStart).Assembly.GetTypes())
            {
                MethodInfo write = type.GetMethod("SerializeJson", Type.EmptyTypes);
                if (write == null || type.GetMethod("DeserializeJson", new[] { typeof(JsonObject) }) == null) continue;
                object record = Sample(type, type.Name, 0);
                JsonObject json = (JsonObject)write.Invoke(record, null);
                object back = AutoJsonDecoder.DeserializeJson(JsonObject.Parse(json.ToString()), json.GetString("_t"));
                if (back == null) continue;
                Assert.IsType(type, back);
                Assert.Equal(json.ToString(), ((JsonObject)write.Invoke(back, null)).ToString());
                decoded++;
            }
            Assert.Equal(55, decoded);
        }

        [Fact]
        public void AnUnknownHintGivesNullAndZeroFieldsAreLeftOut()
        {
            using GameRun run = new GameRun();
            run.Start();
            Assert.Null(AutoJsonDecoder.DeserializeJson(new JsonObject(), "Nothing"));
            Assert.Null(AutoJsonDecoder.DeserializeJson(new JsonObject(), null));
            Assert.Contains("Unknown type hint Nothing", run.output.ToString());
            Assert.Equal(Localization.language, new InitPayment("shop").lang);
            SaveLogInfo log = SaveLogInfo.Deserialize(new SaveLogInfo { description = "d" }.Serialize());
            Assert.Equal("{\"_t\":\"SaveLogInfo\",\"description\":\"d\"}", log.Serialize());
            Assert.Equal(42, (int)pint.Parse(new JSONValue(((pint)42).EncryptForSave())));
        }

        [Fact]
        public void AChallengeWithoutADateCountsAsExpired()
        {
            Assert.True(Challenge.Deserialize("{\"_t\":\"Challenge\",\"campaign\":\"FirstCampaign\"}").IsExpired());
            Assert.False(new Challenge(1, Campaign.FirstCampaign, 5, null, null).IsExpired());
            Assert.True(new Challenge(1, Campaign.FirstCampaign, 5, null, DateTime.Now.AddMinutes(-1)).IsExpired());
        }
    }
}
