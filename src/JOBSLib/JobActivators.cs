using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using PRESISTENTCOMLib;

namespace JOBSLib
{
    public interface IJobActivatorFactory
    {
    }

    /// <summary>The job activators that the start runs by priority.</summary>
    [ComVisible(true), Guid("7FE1B2A6-E889-4ECE-BA6E-6A0CAB785731"), ClassInterface(ClassInterfaceType.None)]
    public class JobActivatorFactory : PersistentSet<JobActivator>, IJobActivatorFactory, IPersistentSet
    {
        /// <summary>
        /// All activators. A database that can't be reached gives, as it does through COM, a
        /// COMException with SqlClient's error code (0x80131904), which the start checks for.
        /// </summary>
        public new IPsetItemCol GetPsetItemCol()
        {
            try
            {
                return base.GetPsetItemCol();
            }
            catch (SqlException e)
            {
                throw new COMException(e.Message, e.ErrorCode);
            }
        }
    }

    /// <summary>
    /// A job of the start (database SalesAppReg): Run activates the class whose class id is JobClass
    /// and runs it when it is an IJob; the activator keeps the job alive.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class JobActivator : PersistentObject, IJobActivator, IJob
    {
        private object Job;

        protected internal override string DataBaseName { get { return "SalesAppReg"; } }
        protected internal override string TableName { get { return "jobactivator"; } }
        protected internal override PersistentColumn[] Columns
        {
            get { return new[] { new PersistentColumn("Priority", "int"), new PersistentColumn("JobClass", "nvarchar", 32) }; }
        }

        public int Priority { get { return GetInt("Priority"); } set { SetValue("Priority", value); } }
        public Guid JobClass { get { return GetGuid("JobClass"); } set { SetValue("JobClass", value); } }

        public void Run()
        {
            var jobClass = ComClass.Find(JobClass);
            Job = Activator.CreateInstance(jobClass ?? Type.GetTypeFromCLSID(JobClass, true));
            if (Job is IJob)
                (Job as IJob).Run();
        }
    }
}
