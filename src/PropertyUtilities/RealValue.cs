namespace BelneLia.Hydraulics.PropertyUtilities
{
    public class RealValue
    {
        /// <summary>
        /// Marks an empty or failed result. Callers compare with it by ==.
        /// </summary>
        public const double FEMPTY = -32767.0;
    }

    public interface IPhysicalPropertyPackage
    {
    }
}
