// Stand-in for the Windows firewall library (WindowsFirewallHelper): there is no Windows firewall here.
// The rules it is given are kept in memory (one list per process), so a later lookup finds them.
// Only the members the suite uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace WindowsFirewallHelper
{
    [Flags]
    public enum FirewallProfiles
    {
        Domain = 1,
        Private = 2,
        Public = 4
    }

    public enum FirewallAction
    {
        Block,
        Allow
    }

    public enum FirewallProtocol
    {
        Any,
        TCP,
        UDP
    }

    public interface IRule
    {
        string Name { get; set; }
        FirewallProfiles Profiles { get; }
        FirewallAction Action { get; set; }
        FirewallProtocol Protocol { get; }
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
        private static readonly IFirewall instance = new MemoryFirewall();

        public static IFirewall Instance => instance;

        private sealed class PortRule : IRule
        {
            public string Name { get; set; }
            public FirewallProfiles Profiles { get; set; }
            public FirewallAction Action { get; set; }
            public FirewallProtocol Protocol { get; set; }
            public ushort[] LocalPorts { get; set; }
            public override string ToString() => $"{Name} ({Profiles}, {Action}, {Protocol} {string.Join(",", LocalPorts)})";
        }

        private sealed class MemoryFirewall : IFirewall
        {
            public ICollection<IRule> Rules { get; } = new RuleList();

            public IRule CreatePortRule(FirewallProfiles profiles, string name, FirewallAction action, ushort portNumber, FirewallProtocol protocol)
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentException("A rule needs a name.", nameof(name));
                if (protocol != FirewallProtocol.TCP && protocol != FirewallProtocol.UDP)
                    throw new ArgumentException("A port rule needs TCP or UDP.", nameof(protocol));
                return new PortRule { Profiles = profiles, Name = name, Action = action, LocalPorts = new[] { portNumber }, Protocol = protocol };
            }
        }

        /// <summary>A thread-safe list; enumerating gives a snapshot.</summary>
        private sealed class RuleList : ICollection<IRule>
        {
            private readonly List<IRule> rules = new List<IRule>();

            public int Count { get { lock (rules) return rules.Count; } }
            public bool IsReadOnly => false;

            public void Add(IRule item)
            {
                if (item == null)
                    throw new ArgumentNullException(nameof(item));
                lock (rules) rules.Add(item);
            }

            public void Clear() { lock (rules) rules.Clear(); }
            public bool Contains(IRule item) { lock (rules) return rules.Contains(item); }
            public void CopyTo(IRule[] array, int arrayIndex) { lock (rules) rules.CopyTo(array, arrayIndex); }
            public bool Remove(IRule item) { lock (rules) return rules.Remove(item); }

            public IEnumerator<IRule> GetEnumerator()
            {
                IRule[] snapshot;
                lock (rules) snapshot = rules.ToArray();
                return ((IEnumerable<IRule>)snapshot).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
