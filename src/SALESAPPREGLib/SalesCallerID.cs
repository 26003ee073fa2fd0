/*
 * Turns the ISDN line's ring and hang-up events into ISDNEvents calls on COM sinks, and looks up
 * the finance parties whose phone is the caller's number. Start subscribes to the shared line.
 * Each ring replaces pAssociates and then calls IncomingCall on every advised sink, and each
 * hang-up clears pAssociates before EndCall. Clients reach the single ISDNConnectionPoint through
 * FindConnectionPoint and register with Advise, keeping the cookie for Unadvise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ISDNCOMPONENTPRJLib;
using ORDERSERVERLib;
using PRESISTENTCOMLib;

namespace SALESAPPREGLib
{
    /// <summary>The finance parties whose phone number is the caller's.</summary>
    public class Associates
    {
        private string Number;

        public Associates(string number)
        {
            Number = number;
        }

        public IFinanceParty GetFirst()
        {
            return PersistentObject.Select(() => new FinanceParty(), "WHERE [Phone] = @Phone",
                command => command.Parameters.AddWithValue("@Phone", Number)).FirstOrDefault() as IFinanceParty;
        }
    }

    /// <summary>
    /// The caller ID: once started it listens to the ISDN line and raises ISDNEvents to the sinks
    /// advised at its connection point; pAssociates gives the parties of the current caller's number.
    /// </summary>
    [ComVisible(true), Guid("A161A611-A34C-4E44-931D-E8869A4FC42A"), ClassInterface(ClassInterfaceType.None)]
    public class SalesCallerID : IConnectionPointContainer
    {
        /// <summary>The line's controller and the call's type (an ISDN voice call) as the events give them.</summary>
        private const int Controller = 1, SpeechTypeID = 1;
        private const string SpeechType = "Speech";
        private ISDNConnectionPoint ConnectionPoint;

        public SalesCallerID()
        {
            ConnectionPoint = new ISDNConnectionPoint(this);
        }

        public Associates pAssociates { get; private set; }

        /// <summary>
        /// Adds handlers to the shared line without removing earlier ones, so each further call
        /// makes every ring and hang-up reach the sinks once more.
        /// </summary>
        public void Start()
        {
            Isdn.IsdnLine.Ringing += IsdnLine_Ringing;
            Isdn.IsdnLine.HungUp += IsdnLine_HungUp;
        }

        /// <summary>
        /// pAssociates is replaced before the sinks run, so a sink that reads it during
        /// IncomingCall already gets the new caller's parties.
        /// </summary>
        private void IsdnLine_Ringing(string caller, string calledNumber)
        {
            pAssociates = new Associates(caller);
            // Sinks returns a copy taken under the lock, so a sink may Unadvise from inside its
            // callback without disturbing this loop.
            foreach (var sink in ConnectionPoint.Sinks)
                sink.IncomingCall(Controller, caller, SpeechTypeID, SpeechType, calledNumber);
        }

        private void IsdnLine_HungUp(string caller, string calledNumber)
        {
            // Cleared before EndCall, so pAssociates is already null during that callback.
            pAssociates = null;
            foreach (var sink in ConnectionPoint.Sinks)
                sink.EndCall(Controller, caller, SpeechTypeID, SpeechType, calledNumber);
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only the ISDNEvents interface has a connection point; any other IID raises a
        /// COMException.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(ISDNEvents).GUID)
                throw new COMException("No such connection point", unchecked((int)0x80040200));
            ppCP = ConnectionPoint;
        }
    }

    /// <summary>The connection point of ISDNEvents: the sinks by their cookies.</summary>
    internal class ISDNConnectionPoint : IConnectionPoint
    {
        private IConnectionPointContainer Container;
        private Dictionary<int, ISDNEvents> Advised = new Dictionary<int, ISDNEvents>();
        /// <summary>
        /// Only ever incremented, so cookies start at 1 and none is handed out twice, even after
        /// Unadvise.
        /// </summary>
        private int LastCookie;

        public ISDNConnectionPoint(IConnectionPointContainer container)
        {
            Container = container;
        }

        public List<ISDNEvents> Sinks
        {
            get { lock (Advised) return Advised.Values.ToList(); }
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(ISDNEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = Container;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            // Anything not implementing ISDNEvents is refused before a cookie is used.
            var sink = pUnkSink as ISDNEvents;
            if (sink == null)
                throw new COMException("The sink does not implement ISDNEvents", unchecked((int)0x80040202));
            lock (Advised)
            {
                pdwCookie = ++LastCookie;
                Advised[pdwCookie] = sink;
            }
        }

        /// <summary>
        /// An unknown cookie, or one already removed, raises a COMException instead of being
        /// ignored.
        /// </summary>
        public void Unadvise(int dwCookie)
        {
            lock (Advised)
                if (!Advised.Remove(dwCookie))
                    throw new COMException("No such connection", unchecked((int)0x80040200));
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }
    }
}
