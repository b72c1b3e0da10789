// Stand-in for UNET's NetworkBehaviour (Unity networking is part of the engine, not rebuilt): one process is server and client.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>True for the players a NetworkManager added for this process (the host's own and AddLocalPlayer's).</summary>
        public bool isLocalPlayer { get; internal set; }
        public bool isServer { get { return NetworkServer.active; } }

        /// <summary>One bit per SyncVar, set when SetSyncVar changes its value.</summary>
        public uint syncVarDirtyBits { get; private set; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (!EqualityComparer<T>.Default.Equals(value, fieldValue))
            {
                syncVarDirtyBits |= dirtyBit;
                fieldValue = value;
            }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SyncVarAttribute : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class CommandAttribute : System.Attribute
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Method)]
    public class ClientRpcAttribute : System.Attribute
    {
    }
}
