using System;
using BelneLia.Hydraulics.Data;
using BelneLia.Hydraulics.HydraulicMethodLib;

namespace BelneLia.Hydraulics.HTFSMethodLib
{
    public class TwoPhaseFlow
    {
        /// <summary>
        /// Void fraction from the vapour mass fraction x and the slip ratio:
        /// x*rhoL / (x*rhoL + slip*(1-x)*rhoG). A slip of 1 gives the homogeneous (no-slip) value.
        /// </summary>
        public static double VoidFractionInPipe(double liquidDensity, double vaporDensity, double vaporMassFraction, double slipRatio)
        {
            double x = vaporMassFraction;

            return x * liquidDensity / (x * liquidDensity + slipRatio * (1.0 - x) * vaporDensity);
        }

        /// <summary>
        /// HTFS separated-flow slip ratio from the liquid holdup 1/phiL, with phiL^2 = 1 + C/X + 1/X^2.
        /// With one phase (x at or outside 0 and 1) the slip is 1. This form has no inclination
        /// term, so angleInDegrees is not used.
        /// </summary>
        public static double SlipRatioInPipe(double liquidDensity, double vaporDensity, double liquidViscosity, double vaporViscosity,
                                             double vaporMassFraction, double massFlux, double angleInDegrees)
        {
            double x = vaporMassFraction;
            double C, X, phiL, holdup, alpha;

            if (x <= 0.0 || x >= 1.0)
            {
                return 1.0;
            }

            C = ChisholmC(liquidDensity, vaporDensity, liquidViscosity, vaporViscosity, massFlux);
            X = Math.Pow((1.0 - x) / x, 0.9) * Math.Pow(vaporDensity / liquidDensity, 0.5) * Math.Pow(liquidViscosity / vaporViscosity, 0.1);
            phiL = Math.Sqrt(1.0 + C / X + 1.0 / (X * X));

            holdup = 1.0 / phiL;
            alpha = 1.0 - holdup;

            return (x / (1.0 - x)) * (liquidDensity / vaporDensity) * (holdup / alpha);
        }

        /// <summary>
        /// Two-phase frictional gradient dPL + dPG - C*sqrt(dPL*dPG) from each phase flowing alone,
        /// -2*f*(G*x)^2/(rho*D) with the Churchill factor. Negative, like the handler's other
        /// friction terms.
        /// </summary>
        public static double FrictionalPressureGradientInPipe(IFlowStream stream, double massFlux, double diameter, double relRoughness)
        {
            IPhase vaporPhase = stream.GetPhaseByType(PhaseType.Vapor);
            IPhase combinedLiquidPhase = stream.CombinedLiquidPhase;
            double x = vaporPhase.MassFraction.Value;
            double rhoL = combinedLiquidPhase.Density.Value;
            double rhoG = vaporPhase.Density.Value;
            double muL = combinedLiquidPhase.Viscosity.Value;
            double muG = vaporPhase.Viscosity.Value;
            double GL, GG, dPL, dPG, C;

            GL = massFlux * (1.0 - x);
            GG = massFlux * x;
            dPL = -2.0 * PipeFlow.ChurchillFFF(GL * diameter / muL, relRoughness) * GL * GL / (rhoL * diameter);
            dPG = -2.0 * PipeFlow.ChurchillFFF(GG * diameter / muG, relRoughness) * GG * GG / (rhoG * diameter);
            C = ChisholmC(rhoL, rhoG, muL, muG, massFlux);

            return dPL + dPG - C * Math.Sqrt(dPL * dPG);
        }

        private static double ChisholmC(double liquidDensity, double vaporDensity, double liquidViscosity, double vaporViscosity, double massFlux)
        {
            double gamma = (vaporDensity / liquidDensity) * Math.Pow(liquidViscosity / vaporViscosity, 0.2);
            double exponent = Math.Pow(Math.Log10(gamma) + 2.5, 2.0) / (2.4 - 1e-4 * massFlux);

            return -2.0 + (28.0 - 0.3 * Math.Sqrt(massFlux)) * Math.Exp(-exponent);
        }
    }
}
