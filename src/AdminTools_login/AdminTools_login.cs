/*
 * Handles the admin login chat command. It rejects a sender who already counts as authenticated, a
 * sender with no stored account, and a call without a password. Otherwise it hashes the password
 * and compares the hash with the stored one. On a match, the sender's connection identifier is
 * added to the shared authenticated list.
 */
using AdminTools;
using GTAServer;
using System;
using System.Linq;

namespace AdminTools_login
{
    public class AdminTools_login : ServerCommand
    {
        public override string Help => "Login command for admins";

        public override void OnCommandCalled(Client sender, string message, string[] args)
        {
            Account account = Accounts.GetAccount(sender, true);
            if (account != null)
            {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "ERROR", "You are already authenticated.");
                return;
            }
            account = Accounts.GetAccount(sender, false);
            if (account == null)
            {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "ERROR", "No accounts have been found with your name.");
                return;
            }
            // The password is read from args[1], so at least two entries are needed, and any extra
            // arguments are ignored.
            if (args.Length <= 1)
            {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/login [Password]");
                return;
            }
            AdminTools2 adminTools = new AdminTools2();
            string hash = adminTools.GetHashSha256(args[1]);
            // This is an exact string comparison, so the stored value must have the same format
            // and letter case as the GetHashSha256 output.
            if (hash != account.Password)
            {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "ERROR", "Wrong password.");
                return;
            }
            // The list is shared, so access is locked, and the Contains check keeps the identifier
            // from being added twice.
            lock (Lists._authenticatedUsers)
            {
                if (!Lists._authenticatedUsers.Contains(sender.NetConnection.RemoteUniqueIdentifier))
                {
                    Lists._authenticatedUsers.Add(sender.NetConnection.RemoteUniqueIdentifier);
                }
            }
            Program.ServerInstance.SendChatMessageToPlayer(sender, "ACCOUNT", "Authentication successful!");
            Console.WriteLine($"ADMINTOOLS: New player logged in: {account.Name + " (" + sender.DisplayName + ")"}");
        }
    }
}
