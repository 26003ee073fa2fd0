namespace ORDERSUILib
{
    public class NewCategoryCommandFactory : UIACTIVEXLib.PopUpMenuFactory { }
}
