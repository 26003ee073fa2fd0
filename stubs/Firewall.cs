// Stand-in for the Windows firewall library (WindowsFirewallHelper): there is no Windows firewall here.
// The rules it is given are kept in memory (one list per process), so a later lookup finds them.
// A rule keeps its name and local port. Only the members the suite uses.
using System;
using System.Collections.Generic;

namespace WindowsFirewallHelper
{
    [Flags]
    public enum FirewallProfiles
    {
        Domain = 1,
        Private = 2
    }

    public enum FirewallAction
    {
        Allow
    }

    public enum FirewallProtocol
    {
        TCP,
        UDP
    }

    public interface IRule
    {
        string Name { get; }
        ushort[] LocalPorts { get; }
    }

    public interface IFirewall
    {
        /// <summary>The rules in force; adding one puts it in force.</summary>
        ICollection<IRule> Rules { get; }

        /// <summary>Makes (but does not add) an inbound rule for one local port.</summary>
        IRule CreatePortRule(FirewallProfiles profiles, string name, FirewallAction action, ushort portNumber, FirewallProtocol protocol);
    }

    public static class FirewallManager
    {
        public static IFirewall Instance { get; } = new MemoryFirewall();

        private sealed class PortRule : IRule
        {
            public string Name { get; set; }
            public ushort[] LocalPorts { get; set; }
        }

        private sealed class MemoryFirewall : IFirewall
        {
            public ICollection<IRule> Rules { get; } = new List<IRule>();

            public IRule CreatePortRule(FirewallProfiles profiles, string name, FirewallAction action, ushort portNumber, FirewallProtocol protocol)
            {
                return new PortRule { Name = name, LocalPorts = new[] { portNumber } };
            }
        }
    }
}
