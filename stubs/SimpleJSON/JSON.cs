// Stand-in for SimpleJSON: parsing handed on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            try { return new JSONNode(JToken.Parse(aJSON)); }
            catch (JsonReaderException) { return new JSONNode(new JValue(aJSON)); } // a bare word reads as a string
        }
    }

    public class JSONNode
    {
        readonly JToken token;
        internal JSONNode(JToken token) { this.token = token; }

        // A missing key gives null, which converts to a null string.
        public virtual JSONNode this[string aKey] =>
            token is JObject o && o.TryGetValue(aKey, out JToken v) ? new JSONNode(v) : null;

        public static implicit operator string(JSONNode d) =>
            d == null ? null : d.token.Type == JTokenType.String ? (string)d.token : d.token.ToString(Formatting.None);
    }
}
