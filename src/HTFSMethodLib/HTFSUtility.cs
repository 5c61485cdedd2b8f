using System;

namespace BelneLia.Hydraulics.HTFSMethodLib
{
    public class HTFSUtility
    {
        /// <summary>
        /// Cross-section of a round pipe, pi*d^2/4.
        /// </summary>
        public static double FlowArea(double diameter)
        {
            return Math.PI * diameter * diameter / 4.0;
        }

        /// <summary>
        /// Mass flux G = mass flow / flow area.
        /// </summary>
        public static double CalculateMassFlux(double massFlow, double flowArea)
        {
            return massFlow / flowArea;
        }
    }
}
