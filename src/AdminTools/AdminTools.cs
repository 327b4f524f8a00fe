/*
 * Keeps player accounts and a ban list in static lists, loads them from XML files, and turns
 * banned names away when they connect. AdminTools2.Start replaces each list with the contents of
 * Accounts.xml or Banlist.xml when that file exists, so lookups made before it see only what is in
 * memory. Accounts.GetAccount, Accounts.Ban, OnPlayerConnect and the Save methods share these
 * lists, each locking the list it touches. Changes reach disk only through SaveAccounts and
 * SaveBanlist, and Ban does not call either of them.
 */
using GTAServer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace AdminTools
{
    public static class Privilege
    {
        public const int Normal = 0;
        public const int Trusted = 1;
    }

    public class Ban
    {
        public string Name;
        public string Reason;
        public string BannedBy;
    }

    public class Account
    {
        public string Name;
        public string Password;
        public int Level;
        public Ban Ban;
    }

    public class AccountList
    {
        public List<Account> Accounts = new List<Account>();
    }

    public static class Lists
    {
        public static AccountList _accounts = new AccountList();
        public static List<long> _authenticatedUsers = new List<long>();
        public static List<Ban> _banlist = new List<Ban>();
    }

    public static class Accounts
    {
        /// <summary>
        /// With authenticated true, null comes back unless the player's connection id is in
        /// _authenticatedUsers. Otherwise it returns the first account whose Name equals the
        /// player's DisplayName, or null if there is none.
        /// </summary>
        public static Account GetAccount(Client player, bool authenticated)
        {
            if (authenticated)
                lock (Lists._authenticatedUsers)
                    if (!Lists._authenticatedUsers.Contains(player.NetConnection.RemoteUniqueIdentifier))
                        return null;
            lock (Lists._accounts.Accounts)
                return Lists._accounts.Accounts.FirstOrDefault(a => a.Name == player.DisplayName);
        }

        public static void Ban(Client player, string reason, Client bannedBy)
        {
            lock (Lists._banlist)
                Lists._banlist.Add(new Ban { Name = player.DisplayName, Reason = reason, BannedBy = bannedBy.DisplayName });
        }
    }

    public class AdminTools2 : ServerScript
    {
        public override string Name => "AdminTools";

        public static TimeSpan ServerTime;

        public override void Start()
        {
            Lists._accounts = Load("Accounts.xml", Lists._accounts);
            Lists._banlist = Load("Banlist.xml", Lists._banlist);
        }

        public override bool OnPlayerConnect(Client player)
        {
            Ban ban;
            lock (Lists._banlist)
                ban = Lists._banlist.FirstOrDefault(b => b.Name == player.DisplayName);
            // Bans match on DisplayName only. A banned player is kicked with the first matching
            // ban's reason and false is returned, while true lets the player stay.
            if (ban == null)
                return true;
            Program.ServerInstance.KickPlayer(player, "You are banned: " + ban.Reason);
            return false;
        }

        /// <summary>
        /// Lower-case hex of SHA-256 over the UTF-8 bytes, always 64 characters long.
        /// </summary>
        public string GetHashSha256(string text) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));

        public void SaveAccounts(string path)
        {
            lock (Lists._accounts.Accounts)
                Save(path, Lists._accounts);
        }

        public void SaveBanlist(string path)
        {
            lock (Lists._banlist)
                Save(path, Lists._banlist);
        }

        private static void Save<T>(string path, T list)
        {
            // File.Create truncates an existing file, so each save rewrites the whole list.
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(stream, list);
        }

        private static T Load<T>(string path, T list)
        {
            if (!File.Exists(path))
                return list;
            using (var stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }
    }
}
