// Stand-in for the GameSparks SDK's data and response types (the SDK and its service no longer exist): GSData and the typed responses.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameSparks.Core
{
    /// <summary>A read view of a JSON object as the backend sent it: nested objects are dictionaries, numbers long.</summary>
    public class GSData
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly IDictionary<string, object> data;

        internal GSData(IDictionary<string, object> data)
        {
            this.data = data;
        }

        public string JSON
        {
            get { return JsonSerializer.Serialize(data, json); }
        }

        public bool ContainsKey(string name)
        {
            return data.ContainsKey(name);
        }

        public GSData GetGSData(string name)
        {
            return data.TryGetValue(name, out object v) && v is IDictionary<string, object> d ? new GSData(d) : null;
        }

        public string GetString(string name)
        {
            return data.TryGetValue(name, out object v) ? v as string : null;
        }

        public long? GetNumber(string name)
        {
            data.TryGetValue(name, out object v);
            return v is long l ? l : v is int i ? i : null;
        }

        public int? GetInt(string name)
        {
            return (int?)GetNumber(name);
        }
    }
}

namespace GameSparks.Api.Responses
{
    using GameSparks.Core;

    public class GSTypedResponse
    {
        protected readonly GSData response;

        internal GSTypedResponse(GSData response)
        {
            this.response = response;
        }

        public bool HasErrors
        {
            get { return response.ContainsKey("error"); }
        }

        public GSData Errors
        {
            get { return response.GetGSData("error"); }
        }

        public GSData ScriptData
        {
            get { return response.GetGSData("scriptData"); }
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        internal LogEventResponse(GSData response) : base(response)
        {
        }
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        internal BuyVirtualGoodResponse(GSData response) : base(response)
        {
        }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        internal ChangeUserDetailsResponse(GSData response) : base(response)
        {
        }
    }

    /// <summary>
    /// The SDK's AuthenticationResponse also gives DisplayName, UserId and NewPlayer; this stub
    /// exposes only the error and script data.
    /// </summary>
    public class AuthenticationResponse : GSTypedResponse
    {
        internal AuthenticationResponse(GSData response) : base(response)
        {
        }
    }

    /// <summary>
    /// The SDK's RegistrationResponse also offers UserId and NewPlayer; this stub reads only
    /// DisplayName, though GameServer sends all three.
    /// </summary>
    public class RegistrationResponse : GSTypedResponse
    {
        internal RegistrationResponse(GSData response) : base(response)
        {
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }
    }

    /// <summary>
    /// The SDK's AccountDetailsResponse also has UserId and Currency2 to Currency6; this stub reads
    /// only these three fields.
    /// </summary>
    public class AccountDetailsResponse : GSTypedResponse
    {
        internal AccountDetailsResponse(GSData response) : base(response)
        {
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public long? Currency1
        {
            get { return response.GetNumber("currency1"); }
        }

        public GSData VirtualGoods
        {
            get { return response.GetGSData("virtualGoods"); }
        }
    }
}
