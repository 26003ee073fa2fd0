using System;
using System.Runtime.InteropServices;
using PRESISTENTCOMLib;

namespace JOBSLib
{
    public interface IJobActivatorFactory
    {
    }

    [ComVisible(true), Guid("7FE1B2A6-E889-4ECE-BA6E-6A0CAB785731"), ClassInterface(ClassInterfaceType.None)]
    public class JobActivatorFactory : IJobActivatorFactory, IPersistentSet
    {
        public IPsetItemCol GetPsetItemCol() { throw new NotImplementedException(); }
        public IPsetItemCol StrSeek(string pQuery) { throw new NotImplementedException(); }
    }
}
