/*
 * Handles a chat command that lets an account of Trusted level or higher set the server clock. It
 * parses an hours:minutes argument, stores the result in the shared AdminTools2.ServerTime, then
 * sends clock-setting and clock-pausing native calls to every player and logs the change to the
 * console.
 */
using AdminTools;
using GTAServer;
using System;

namespace AdminTools_time {
    public class AdminTools_time : ServerCommand {

        public override string Help {
            get {
                return "Change the current server time.";
            }
        }

        public override void OnCommandCalled(Client sender, string message, string[] args) {
            var account = Accounts.GetAccount(sender, true);
            // A missing account is rejected the same way as one below Trusted, and nothing else
            // runs.
            if (account is null || account.Level < Privilege.Trusted) {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "ACCESS DENIED", "Insufficent privileges.");
                return;
            }

            if (args.Length <= 1) {
                Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/time [hours]:[minutes]");
            } else { 
                var time = args[1];
                int hour, minute;
                // Parts past the second are ignored, so "12:30:45" sets 12:30.
                var split = time.Split(':');
                if (split.Length < 2) {
                    Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/time [hours]:[minutes]");
                    return; 
                } else if (!int.TryParse(split[0], out hour) || !int.TryParse(split[1], out minute)) {
                    Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/time [hours]:[minutes]");
                    return;
                } else if (hour < 0 || hour > 24 || minute < 0 || minute > 60) {
                    Program.ServerInstance.SendChatMessageToPlayer(sender, "USAGE", "/time [hours]:[minutes]");
                    return;
                }
                // Seconds are always zero, and the values sent below are read back from this
                // stored TimeSpan.
                AdminTools2.ServerTime = new TimeSpan(hour, minute, 0);
                Program.ServerInstance.SendNativeCallToAllPlayers((ulong)Hash.SET_CLOCK_TIME, AdminTools2.ServerTime.Hours, AdminTools2.ServerTime.Minutes, AdminTools2.ServerTime.Seconds);
                // Sent after SET_CLOCK_TIME so the clock is held at the time just set.
                Program.ServerInstance.SendNativeCallToAllPlayers((ulong)Hash.PAUSE_CLOCK, true);
                Console.WriteLine($"ADMINTOOLS: {(account.Name + " (" + sender.DisplayName + ")")} has changed the time to {AdminTools2.ServerTime}");
            }
        }
    }
}
