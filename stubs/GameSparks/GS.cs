// Stand-in for the GameSparks SDK's client side (the SDK and its service no longer exist): GS and the requests, answered by GameServer.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>
    /// The connection. Requests are queued when sent and answered by GameServer, in the order sent, on a later frame:
    /// a hidden "GameSparks" object kept across scenes delivers them from its Update, and raises
    /// GameSparksAvailable(true) once the connection is up, on the frame after it was made. The connection starts
    /// afresh (logged out, no requests or subscribers) when that object is made, again after an engine reset, and
    /// when GameServer.StorePath is set.
    /// </summary>
    public static class GS
    {
        static event Action<bool> available;
        static readonly Queue<(int frame, GSRequest request, Action<GSData> callback)> queue = new Queue<(int, GSRequest, Action<GSData>)>();
        static int frame;
        static int upFrame;
        static bool announced;
        static Pump pump;

        public static event Action<bool> GameSparksAvailable
        {
            add { Connect(); available += value; }
            remove { available -= value; }
        }

        public static bool Authenticated
        {
            get { return GameServer.LoggedIn; }
        }

        internal static void Send(GSRequest request, Action<GSData> callback)
        {
            Connect();
            queue.Enqueue((frame, request, callback));
        }

        internal static void Restart()
        {
            queue.Clear();
            available = null;
            announced = false;
            upFrame = frame + 1;
            GameServer.LogOut();
        }

        static void Connect()
        {
            if (pump == null)
            {
                var go = new GameObject("GameSparks");
                UnityEngine.Object.DontDestroyOnLoad(go);
                pump = go.AddComponent<Pump>();
                Restart();
            }
        }

        /// <summary>Counts frames in LateUpdate: what was sent before that is due in the next Update.</summary>
        class Pump : MonoBehaviour
        {
            void Update()
            {
                if (!announced && frame >= upFrame)
                {
                    announced = true;
                    available?.Invoke(true);
                }
                while (queue.Count > 0 && queue.Peek().frame < frame)
                {
                    var (_, request, callback) = queue.Dequeue();
                    // In the GameSparks SDK, each request goes to the GameSparks service and its
                    // answer arrives from there. Here the reply is computed in-process by
                    // GameServer.Handle from the request's type and fields, and every request that
                    // is due is answered within this one Update.
                    callback(new GSData(GameServer.Handle(request.type, new GSData(request.data))));
                }
            }

            void LateUpdate()
            {
                frame++;
            }
        }
    }

    public abstract class GSRequest
    {
        internal readonly string type;
        internal readonly Dictionary<string, object> data = new Dictionary<string, object>();

        protected GSRequest(string type)
        {
            this.type = type;
        }
    }
}

namespace GameSparks.Api.Messages
{
}

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TResponse> : GSRequest where TResponse : GSTypedResponse
    {
        readonly Func<GSData, TResponse> answer;

        protected GSTypedRequest(string type, Func<GSData, TResponse> answer) : base(type)
        {
            this.answer = answer;
        }

        public void Send(Action<TResponse> callback)
        {
            GS.Send(this, response => callback(answer(response)));
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventResponse>
    {
        public LogEventRequest() : base("LogEventRequest", r => new LogEventResponse(r))
        {
        }

        public LogEventRequest SetEventKey(string eventKey)
        {
            data["eventKey"] = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            data[key] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            data[key] = value;
            return this;
        }
    }

    public class BuyVirtualGoodsRequest : GSTypedRequest<BuyVirtualGoodResponse>
    {
        public BuyVirtualGoodsRequest() : base("BuyVirtualGoodsRequest", r => new BuyVirtualGoodResponse(r))
        {
        }

        public BuyVirtualGoodsRequest SetCurrencyType(long currencyType)
        {
            data["currencyType"] = currencyType;
            return this;
        }

        public BuyVirtualGoodsRequest SetQuantity(long quantity)
        {
            data["quantity"] = quantity;
            return this;
        }

        public BuyVirtualGoodsRequest SetShortCode(string shortCode)
        {
            data["shortCode"] = shortCode;
            return this;
        }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base("AccountDetailsRequest", r => new AccountDetailsResponse(r))
        {
        }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest", r => new ChangeUserDetailsResponse(r))
        {
        }

        public ChangeUserDetailsRequest SetDisplayName(string displayName)
        {
            data["displayName"] = displayName;
            return this;
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationResponse>
    {
        public RegistrationRequest() : base("RegistrationRequest", r => new RegistrationResponse(r))
        {
        }

        public RegistrationRequest SetDisplayName(string displayName)
        {
            data["displayName"] = displayName;
            return this;
        }

        public RegistrationRequest SetUserName(string userName)
        {
            data["userName"] = userName;
            return this;
        }

        public RegistrationRequest SetPassword(string password)
        {
            data["password"] = password;
            return this;
        }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationResponse>
    {
        public AuthenticationRequest() : base("AuthenticationRequest", r => new AuthenticationResponse(r))
        {
        }

        public AuthenticationRequest SetUserName(string userName)
        {
            data["userName"] = userName;
            return this;
        }

        public AuthenticationRequest SetPassword(string password)
        {
            data["password"] = password;
            return this;
        }
    }

    /// <summary>Identifies this machine, as the SDK fills in the device's id itself.</summary>
    public class DeviceAuthenticationRequest : GSTypedRequest<AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest", r => new AuthenticationResponse(r))
        {
            data["deviceId"] = Environment.MachineName;
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<AuthenticationResponse>
    {
        public FacebookConnectRequest() : base("FacebookConnectRequest", r => new AuthenticationResponse(r))
        {
        }

        public FacebookConnectRequest SetAccessToken(string accessToken)
        {
            data["accessToken"] = accessToken;
            return this;
        }
    }
}
