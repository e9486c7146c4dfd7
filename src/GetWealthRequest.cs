/*
 * Builds the request for the wealth/info endpoint. It has no fields, so serializing writes only
 * the "_t" type tag, and deserializing any non-null JSON object gives an empty request.
 * CreateWealthRequest passes a new instance to Server.WrapRequest and returns whatever that gives
 * back.
 */
using UnityEngine;
using System.Security.Cryptography;
using Boomlagoon.JSON;

    public class GetWealthRequest : AbstractRequest {
        public GetWealthRequest()
        {
        }

        public static GetWealthRequest Deserialize(string s)
		{
			return DeserializeJson(JsonObject.Parse(s));
		}

        public static GetWealthRequest DeserializeJson(JsonObject source)
        {
            // A null parse result gives null rather than an empty request.
            if (source == null)
            {
                return null;
            }
            GetWealthRequest ret = new GetWealthRequest();
            return ret;
        }

        public override string Serialize()
        {
            return SerializeJson().ToString ();
        }

        public JsonObject SerializeJson()
        {
            JsonObject json = new JsonObject ();
            json.Add("_t", new JSONValue("GetWealthRequest"));

            return json;
        }

        public override string url { get { return "wealth/info"; } }

   

        public static AbstractRequest CreateWealthRequest() {
            GetWealthRequest wealthRequest = new GetWealthRequest();  
            return Server.WrapRequest(wealthRequest);
        }
    }
