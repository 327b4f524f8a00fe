/*
 * Handles the "/tp" chat command: a player at Trusted level or above is moved to the position of
 * the first connected client whose display name begins, ignoring case, with the given text.
 */
using System;
using System.Linq;
using GTAServer;
using AdminTools;

namespace AdminTools_tp
{
    public class AdminTools_tp : ServerCommand
    {
        public override string Help
        {
            get { return "Admin teleport command."; }
        }

        public override void OnCommandCalled(GTAServer.Client sender, string message, string[] args)
        {
            Account account = Accounts.GetAccount(sender, true);
            if (message.StartsWith("/tp"))
            {
                // A sender with no account is refused as well as one below Trusted.
                if (account == null || account.Level < Privilege.Trusted)
                {
                    Program.ServerInstance.SendChatMessageToPlayer(sender, "ACCESS DENIED", "Insufficient privileges.");
                    return;
                }
                // The target name is read from args[1], so fewer than two entries means no name
                // was given.
                if(args.Length <= 1)
                {
                    Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/tp [player name]");
                    return;
                }
                Client c = null;
                lock(Program.ServerInstance.Clients)
                {
                    // The first prefix match wins: "bo" picks whichever of "Bob" or "Bonnie" comes
                    // first in the list, and it can match the sender.
                    c = Program.ServerInstance.Clients.FirstOrDefault(cl => cl.DisplayName.ToLower().StartsWith(args[1].ToLower()));
                }
                if(c == null)
                {
                    Program.ServerInstance.SendChatMessageToPlayer(sender, "ERROR", "No such player found: " + args[1]);
                    return;
                }
                // The position arrives through a callback, and the sender is moved only when it
                // runs.
                Program.ServerInstance.GetPlayerPosition(c, (o) => {
                    Vector3 position = (Vector3)o;
                    Program.ServerInstance.SetPlayerPosition(sender, position);
                }, "salt");
                // The notification is sent without waiting for that callback.
                Program.ServerInstance.SendNotificationToPlayer(sender, "Poof!", false);
            }
        }
    }
}
