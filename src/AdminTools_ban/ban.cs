using System;
using System.Xml.Serialization;
using System.Linq;
using System.Security.Cryptography;
using AdminTools;

using GTAServer;

namespace AdminTools_ban
{
	public class AdminTools_ban : ServerCommand
	{
        public AdminTools_ban()
        {

        }

        public override string Help
        {
            get
            {
                return "Ban a player";
            }
        }

        /// <summary>
        /// Callers need account level 2 or higher; a null account is refused the same way as a low
        /// level.
        /// </summary>
        public override void OnCommandCalled(Client sender, string message, string[] args)
        {
            Account a = AdminTools.Accounts.GetAccount(sender, true);
            if (a == null || a.Level < 2)
            {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "ACCESS DENIED", "Insufficent privileges.");
                return;
            }
            // Index 1 holds the player name and index 2 the reason, so fewer than three elements
            // gets the usage text. Elements after index 2 are not used.
            if (args.Length <= 2)
            {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/ban [Player Name] [Reason]");
                return;
            }
            Client c = null;
            // The lookup runs while holding the lock on the client list, so other code that locks
            // the same list cannot change it mid-enumeration.
            lock (Program.ServerInstance.Clients)
            {
                // This is a case-insensitive prefix match where the first hit wins. For example,
                // "jo" picks whichever of "John" or "Joey" comes first.
                c = Program.ServerInstance.Clients.Where(cl => cl.DisplayName.ToLower().StartsWith(args[1].ToLower())).FirstOrDefault();
            }
            if (c == null)
            {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "ERROR", "No such player found: " + args[1]);
                return;
            }
            // The ban is recorded and written to Banlist.xml before the kick, so the ban is saved
            // even when the player is removed.
            AdminTools.Accounts.Ban(c, args[2], sender);
            AdminTools.AdminTools2 at = new AdminTools.AdminTools2();
            at.SaveBanlist("Banlist.xml");
            Console.WriteLine(String.Format("ADMINTOOLS: {0} has banned player {1} with reason: {2}", a.Name + " (" + sender.DisplayName + ")", c.Name + " (" + c.DisplayName + ")", args[2]));
            Program.ServerInstance.KickPlayer(c, "You have been banned: " + args[2]);
        }
    }
}
