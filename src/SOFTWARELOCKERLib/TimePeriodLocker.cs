using System;
using System.Globalization;
using Microsoft.Win32;

namespace SOFTWARELOCKERLib
{
    /// <summary>
    /// A trial period: the first SetLock of an id stores its start in the user's registry (not in the
    /// application's own registry document, which the program rewrites), and nothing resets it;
    /// IsLocked is nonzero once the period's days have passed since that start, unless the
    /// product's licence is unlocked.
    /// </summary>
    public class TimePeriodLocker
    {
        private const string LocksKey = @"Software\ZaldavexSoftware\SoftwareLocker";
        private DateTime End = DateTime.MinValue;

        public void SetLock(string id, int days)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(LocksKey))
            {
                long start;
                if (!long.TryParse(key.GetValue(id) as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out start))
                {
                    start = DateTime.UtcNow.Ticks;
                    key.SetValue(id, start.ToString(CultureInfo.InvariantCulture));
                }
                End = new DateTime(start, DateTimeKind.Utc).AddDays(days);
            }
        }

        /// <summary>1 once the period has passed (or when no period was set) while the licence is locked, else 0.</summary>
        public int IsLocked()
        {
            return DateTime.UtcNow >= End && new SoftwareLock.DataLock().IsLocked() ? 1 : 0;
        }
    }
}
