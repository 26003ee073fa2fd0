using System;
using PRESISTENTCOMLib;

namespace ORDERSERVERLib
{
    public interface IFinanceParty
    {
        string Email { get; }
    }

    public class SalesDepartmentFactory : IPersistentSet
    {
        public IPsetItemCol GetPsetItemCol() { throw new NotImplementedException(); }
        public IPsetItemCol StrSeek(string pQuery) { throw new NotImplementedException(); }
    }

    public class SalesDepartment
    {
        public IPsetItemCol GetCurrency() { throw new NotImplementedException(); }
        public void AddCurrency(UNITMEASURELib.IUnit unit) { throw new NotImplementedException(); }
    }
}
