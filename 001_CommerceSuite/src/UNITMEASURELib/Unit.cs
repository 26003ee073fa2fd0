namespace UNITMEASURELib
{
    public static class UNIT_TYPE
    {
        public const int UT_DEFAULT = 0;
        public const int UT_MONEY = 1;
    }

    public class Unit : IUnit
    {
        public int DefaultUnitType { get; set; }
        public int DecPoints { get; set; }
        public int ReferTo { get; set; }
        public string Name { get; set; }
    }
}
