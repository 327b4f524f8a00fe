// Stand-in for the GTA V multiplayer game server, which is not part of this project.
// It holds only what the plug-ins call; each call that would reach a player's game
// prints one line to standard output instead.
using System;
using System.Collections.Generic;

namespace GTAServer
{
    public abstract class ServerScript
    {
        public abstract string Name { get; }

        public virtual void Start() { }

        public virtual bool OnPlayerConnect(Client player) => true;
    }

    public abstract class ServerCommand
    {
        public abstract string Help { get; }

        public abstract void OnCommandCalled(Client sender, string message, string[] args);
    }

    public class NetConnection
    {
        private static long _lastIdentifier;

        public long RemoteUniqueIdentifier { get; } = ++_lastIdentifier;
    }

    public class Client
    {
        public Client(string name, Vector3 position)
        {
            Name = DisplayName = name;
            Position = position;
        }

        public string Name { get; set; }
        public string DisplayName { get; set; }
        public NetConnection NetConnection { get; } = new NetConnection();
        public Vector3 Position { get; set; }
    }

    public class Vector3
    {
        public Vector3(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }

        public float X, Y, Z;

        public override string ToString() => $"{X} {Y} {Z}";
    }

    public enum Hash : ulong
    {
        SET_CLOCK_TIME = 0x47C3B5848C3E45D8,
        PAUSE_CLOCK = 0x4055E40BD2DBEC1D,
    }

    public static class Program
    {
        public static GameServer ServerInstance = new GameServer();
    }

    public class GameServer
    {
        public List<Client> Clients = new List<Client>();

        private static void Send(Client player, string what) => Console.WriteLine($"-> {player.DisplayName}: {what}");

        public void KickPlayer(Client player, string reason)
        {
            lock (Clients)
                Clients.Remove(player);
            Send(player, "kicked: " + reason);
        }

        public void SendChatMessageToPlayer(Client player, string sender, string message) => Send(player, $"[{sender}] {message}");

        public void SendNotificationToPlayer(Client player, string message, bool flashing) => Send(player, "notification: " + message);

        public void SendNativeCallToAllPlayers(ulong hash, params object[] args)
        {
            lock (Clients)
                foreach (var player in Clients)
                    Send(player, $"native {(Hash)hash}({string.Join(", ", args)})");
        }

        public void GetPlayerPosition(Client player, Action<object> callback, string salt) => callback(player.Position);

        public void SetPlayerPosition(Client player, Vector3 position)
        {
            player.Position = position;
            Send(player, "position " + position);
        }
    }
}
