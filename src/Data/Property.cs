/*
 * Holds plain mutable values. RealProperty keeps a double with a default and bounds, and
 * BooleanProperty keeps a bool with a default. Nothing here checks a value against LBound or
 * UBound.
 */
namespace BelneLia.Hydraulics.Data
{
    public class Property
    {
        public string Description { get; set; }
    }

    public class RealProperty : Property
    {
        public double Value { get; set; }
        public double DefaultValue { get; set; }
        public double LBound { get; set; }
        public double UBound { get; set; }
    }

    public class BooleanProperty : Property
    {
        public bool Value { get; set; }
        public bool DefaultValue { get; set; }
    }
}
