using System;

namespace SOFTWARELOCKERLib
{
    public class TimePeriodLocker
    {
        public void SetLock(string id, int days) { throw new NotImplementedException(); }
        public int IsLocked() { throw new NotImplementedException(); }
    }
}
