// Stand-in for UNET's NetworkServer and NetworkClient (engine not available here): host mode in one process,
// a TCP listener on loopback that remote runs can reach; replicating state between runs is not rebuilt.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active { get; private set; }
        public static bool localClientActive { get; internal set; }

        static TcpListener listener;
        static List<TcpClient> connections = new List<TcpClient>();

        /// <summary>The object already exists for the host's own client, so spawning only checks the server.</summary>
        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.Log("SpawnObject for " + obj.name + ", NetworkServer is not active. Cannot spawn objects without an active server.");
            }
        }

        /// <summary>Opens the listener on loopback; accepting runs on a background thread, which does not keep the process alive.</summary>
        internal static bool Listen(int port)
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, port);
            try
            {
                server.Start();
            }
            catch (SocketException e)
            {
                Debug.Log("StartServer listen failed on port " + port + ": " + e.Message);
                return false;
            }
            listener = server;
            Thread accept = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient connection = server.AcceptTcpClient();
                        lock (connections)
                        {
                            connections.Add(connection);
                        }
                    }
                }
                catch (Exception)
                {
                    // the listener was stopped
                }
            });
            accept.IsBackground = true;
            accept.Start();
            active = true;
            return true;
        }

        internal static void Shutdown()
        {
            if (listener != null)
            {
                listener.Stop();
                listener = null;
            }
            lock (connections)
            {
                foreach (TcpClient connection in connections)
                {
                    connection.Close();
                }
                connections.Clear();
            }
            active = false;
            localClientActive = false;
        }
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }

        TcpClient connection;

        internal void Connect(string address, int port)
        {
            connection = new TcpClient();
            try
            {
                if (!connection.ConnectAsync(address, port).Wait(3000))
                {
                    throw new TimeoutException("timed out");
                }
                active = true;
                Debug.Log("Client connected to " + address + ":" + port);
            }
            catch (Exception e)
            {
                Disconnect();
                Debug.Log("Client could not connect to " + address + ":" + port + ": " + (e.InnerException ?? e).Message);
            }
        }

        internal void Disconnect()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }
    }
}
