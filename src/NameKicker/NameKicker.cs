/*
 * Kicks a connecting player whose display name contains any blocked substring.
 */
using System;
using System.Linq;
using GTAServer;

namespace NameKicker
{
    public class NameKicker : GTAServer.ServerScript
    {
        public override string Name { get { return "Name Kicker"; } }

        private string[] blockedStrings = { "RLD", "3dm" };

        public override bool OnPlayerConnect(Client player)
        {
            foreach(var blocked in blockedStrings)
            {
                // Ordinal, case-sensitive match, so "rld" passes; with no break, each matched
                // substring issues its own kick call.
                if (player.DisplayName.Contains(blocked))
                    Program.ServerInstance.KickPlayer(player, "Your name cannot contain " + blocked);
            }

            return true; // allow to connect
        }
    }
}
