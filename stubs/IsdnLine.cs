// Stand-in for the ISDN line (the telephone line and its caller-ID device) that SALESAPPREGLib.SalesCallerID listens
// to: there is no ISDN line here, so it rings only when a test or a try calls Ring, and the call ends at HangUp.
using System;

namespace Isdn
{
    public delegate void CallEventHandler(string caller, string calledNumber);

    public static class IsdnLine
    {
        private static string Caller, CalledNumber;

        /// <summary>A call comes in: the caller's number and the number called.</summary>
        public static event CallEventHandler Ringing;
        public static event CallEventHandler HungUp;

        public static void Ring(string caller, string calledNumber)
        {
            Caller = caller;
            CalledNumber = calledNumber;
            if (Ringing != null)
                Ringing(caller, calledNumber);
        }

        /// <summary>The current call ends; nothing happens when there is none.</summary>
        public static void HangUp()
        {
            if (Caller == null)
                return;
            string caller = Caller, calledNumber = CalledNumber;
            Caller = CalledNumber = null;
            if (HungUp != null)
                HungUp(caller, calledNumber);
        }
    }
}
