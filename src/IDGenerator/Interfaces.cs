using System.Runtime.InteropServices;

namespace IDGenerator
{
    [ComVisible(true)]
    [Guid("0F6E2B52-8D8B-4C1B-9B2E-6A1D5C3E7F01")]
    public interface IConnectionData
    {
        string ConnectionString { get; set; }
    }

    [ComVisible(true)]
    [Guid("0F6E2B52-8D8B-4C1B-9B2E-6A1D5C3E7F02")]
    public interface IRecordset
    {
        bool MoveNext();
        object GetValue(string fieldName);
        void Close();
    }

    [ComVisible(true)]
    [Guid("0F6E2B52-8D8B-4C1B-9B2E-6A1D5C3E7F03")]
    public interface ITable
    {
    }

    [ComVisible(true)]
    [Guid("0F6E2B52-8D8B-4C1B-9B2E-6A1D5C3E7F04")]
    public interface ITransactionManager
    {
        void StartTransaction();
        void Commit();
    }

    /// <summary>
    /// The kind of a script queued with TransactionManager.AddCommandText; an UpdateObject
    /// script replaces the earlier one of the same object, the others are appended.
    /// </summary>
    public enum SQLCommandType
    {
        InsertObject = 1,
        UpdateObject = 2,
        AddComponent = 3
    }
}
