using System;
using System.Runtime.InteropServices;
using PRESISTENTCOMLib;

namespace SALESAPPREGLib
{
    [ComVisible(true), Guid("7567E218-0808-42F7-88DA-1A92CAB7F126"), ClassInterface(ClassInterfaceType.None)]
    public class SalesGenInfoFactory : IPersistentSet
    {
        public IPsetItemCol GetPsetItemCol() { throw new NotImplementedException(); }
        public IPsetItemCol StrSeek(string pQuery) { throw new NotImplementedException(); }
    }

    [ComVisible(true), Guid("C45AC5E8-A9BA-4F71-BFC9-DFA222CE8780")]
    public class SalesGenInfo
    {
        public int ShowRemainder { get; set; }
        public string ThreeLetterISORegionName { get; set; }
        public string Title { get; set; }
        public string Email { get; set; }
        public string ProductUser { get; set; }
        public string SmptServer { get; set; }
        public int SmtpPortNumber { get; set; }
        public string EmailUserName { get; set; }
        public string EmailPassword { get; set; }
    }

    public interface IAssociates
    {
        ORDERSERVERLib.IFinanceParty GetFirst();
    }

    [ComVisible(true), Guid("A161A611-A34C-4E44-931D-E8869A4FC42A")]
    public class SalesCallerID
    {
        public IAssociates pAssociates { get; set; }
        public void Start() { throw new NotImplementedException(); }
    }
}
