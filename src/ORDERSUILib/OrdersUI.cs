/*
 * A menu command stored in the table newcategorycommand, with a persistent set that loads it.
 */
namespace ORDERSUILib
{
    public class NewCategoryCommandFactory : PRESISTENTCOMLib.PersistentSet<NewCategoryCommand> { }

    public class NewCategoryCommand : UIACTIVEXLib.MenuCommand
    {
        protected internal override string TableName { get { return "newcategorycommand"; } }
    }
}
