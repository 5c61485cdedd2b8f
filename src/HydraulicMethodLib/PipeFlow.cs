/*
 * Supplies static pipe-flow building blocks used by the hydraulic handler: a Churchill friction
 * factor, an acceleration correction, superficial velocities from a stream, and the Beggs and
 * Brill void fraction and two-phase friction factor. GetSupVelocities feeds the no-slip holdup and
 * Froude number that BeggsAndBrillVoidFraction needs. BeggsAndBrillFrictionFactor wraps
 * ChurchillFFF with a holdup multiplier. Rejected regimes and holdups raise exceptions with
 * resource messages, while aDPDZcorrection reports an out-of-range ratio by returning the empty
 * marker.
 */
using System;
using BelneLia.Hydraulics.Data;
using BelneLia.Hydraulics.PropertyUtilities;
using BelneLia.Hydraulics.HTFSMethodLib;

namespace BelneLia.Hydraulics.HydraulicMethodLib
{
    public class Limits
    {
        public const double small = 1e-4;
    }


    public class PipeFlow
    {
        /// <summary>
        /// Churchill's correlation: the bracketed sum raised to 1/12 and then doubled is the
        /// Fanning friction factor, matching the -2 f rho v²/D friction form used by callers; at
        /// low Re the 8/Re term dominates and doubling gives the laminar 16/Re.
        /// </summary>
        public static double ChurchillFFF(double Re, double relRoughness)
        {
            double A, B, c, C, D;
            double dfff = 0.0;

            try
            {
                A = 16.0;
                B = 12.0;

                c = Math.Pow((7.0 / Re), 0.9);
                C = Math.Pow((3.753E+4 / Re), A);
                // D carries the wall-roughness term; c = (7/Re)^0.9 is the smooth-pipe part inside
                // the logarithm.
                D = Math.Pow((2.457 * Math.Log(1.0 / (c + 0.27 * relRoughness))), A);
                dfff = Math.Pow((Math.Pow(8.0 / Re, B) + Math.Pow(D + C, -1.5)), 1.0 / B);

                dfff *= 2.0;
            }
            catch (Exception e)
            {
                throw new Exception(AHResources.Resources.ChurchillFFFFailed, e);
            }

            return dfff;
        }

        public static double aDPDZcorrection(double velocity1, double velocity2, double density, double pressure)
        {
            double ratio;

            // For example, velocities 10 and 10 with density 1000 and pressure 1e6 give a ratio of
            // 0.1, so the divisor returned is 0.9; a ratio of 1 or more, or a negative one,
            // returns the empty marker.
            ratio = (velocity1 * velocity2 * density) / pressure;

            if (ratio >= 1.0 || ratio < 0.0)
            {
                //This can occur if the velocity is really high.. eg choking conditions
                return RealValue.FEMPTY;
            }

            return 1.0 - ratio;
        }

        public static void GetSupVelocities(IFlowStream stream, double diameter,
                                            ref double vsg, ref double vsl, ref double vm)
        {
            IPhase vaporPhase = stream.GetPhaseByType(PhaseType.Vapor);
            IPhase combinedLiquidPhase = stream.CombinedLiquidPhase;
            double massFlux;
            
            // G is the mass flowrate over the flow area; a negative flowrate makes all three
            // velocities negative when the densities are positive.
            massFlux = stream.MassFlowrate.Value / HTFSUtility.FlowArea(diameter);

            // For example, G 100 with vapour mass fraction 0.1 and density 10 gives vsg 1.0;
            // liquid fraction 0.9 and density 900 give vsl 0.1, so vm is 1.1.
            vsg = massFlux * vaporPhase.MassFraction.Value / vaporPhase.Density.Value;
            // The liquid part uses the combined liquid phase's own mass fraction rather than one
            // minus the vapour fraction.
            vsl = massFlux * combinedLiquidPhase.MassFraction.Value / combinedLiquidPhase.Density.Value; 
            vm = vsg + vsl;
        }


        /// <summary>
        /// laml is the no-slip liquid holdup and frn the mixture Froude number; the angle tilts the
        /// horizontal holdup through the inclination factor B1.
        /// </summary>
        public static double BeggsAndBrillVoidFraction(IPhase liquid, double angleInRads, double laml, double frn, double vsl)
        {
            int beggsBrillFlowRegime = 0; //0 = undefined, 1 = segregated, 2 = transition, 3 = intermediate, 4 = distributed

            double vf = RealValue.FEMPTY;

            double LBM = 0.01;
            double LDM = 0.4;

            // The row index is the regime minus one; the transition entries are zero because
            // transition interpolates between the segregated row (index 0) and the intermediate
            // row (index 2).
            double[] aBBoridata = { 0.98, 0.0, 0.845, 1.065 };
            double[] bBBoridata = { 0.4846, 0.0, 0.5351, 0.5824 };
            double[] cBBoridata = { 0.0868, 0.0, 0.0173, 0.0609 };
            // These arrays hold the inclination coefficients; index 3 serves every downhill case,
            // and level or uphill distributed flow has no set.
            double[] aBBvfdata = { 0.011, 0.0, 2.96, 4.7 };
            double[] bBBvfdata = { -3.768, 0.0, 0.305, -0.3692 };
            double[] cBBvfdata = { 3.539, 0.0, -0.4473, 0.1244 };
            double[] dBBvfdata = { -1.614, 0.0, 0.0978, -0.5056 };

            // The regime boundaries in Froude number depend on laml; for example, laml 0.2 gives
            // lintd ≈ 0.049, lintm ≈ 1.03 and linb ≈ 194.
            double linb = 316.0 * Math.Pow(laml, 0.302);
            double lintd = 0.0009252 * Math.Pow(laml, -2.4684);
            double lintm = 0.1 * Math.Pow(laml, -1.4516);
            double lindm = 0.5 * Math.Pow(laml, -6.738);

            // With laml 0.2, frn 0.01 falls in regime 1, 0.5 in regime 2 and 5 in regime 3, while
            // frn of 194 or more falls in regime 4.
            if ((laml < LBM && frn < linb) || ((laml >= LBM) && frn < lintd))
            {
                beggsBrillFlowRegime = 1;
            }
            else if ((laml >= LBM) && (frn >= lintd) &&
                     (frn <= lintm))
            {
                beggsBrillFlowRegime = 2;
            }
            else if (((laml >= LBM) && (laml < LDM) && (frn > lintm) && (frn <= linb)) ||
                        ((laml >= LDM) && (frn > lintm) && (frn <= lindm)))
            {
                beggsBrillFlowRegime = 3;
            }
            else if (((laml < LDM) && (frn >= linb)) || ((laml >= LDM) && (frn > lindm)))
            {
                beggsBrillFlowRegime = 4;
            }

            // The regime stays 0 when no test holds, which happens for a NaN laml or frn because
            // every comparison with NaN is false.
            if (beggsBrillFlowRegime == 0)
            {
                throw new Exception(AHResources.Resources.BeggsBrillNoFlowRegime);
            }

            double HorizontalLiquidHoldup = 1.0;
            double A1 = 1.0; double T1_Flow = 1.0; double T2_Flow = 1.0;
            if (beggsBrillFlowRegime == 2)
            {
                // Close limits would make the denominator of A1 nearly zero.
                if (Math.Abs(lintm - lintd) < 1e-6)
                {
                    throw new Exception(AHResources.Resources.TransitionFlowLimitsTooClose);
                }

                // A1 weights the segregated holdup, falling from 1 at lintd to 0 at lintm; for
                // example, frn 0.5 with the limits above gives (1.034 - 0.5) / (1.034 - 0.049) ≈
                // 0.54.
                A1 = (lintm - frn) / (lintm - lintd);
                T1_Flow = aBBoridata[0] * Math.Pow(laml, bBBoridata[0]) / Math.Pow(frn, cBBoridata[0]);
                T2_Flow = aBBoridata[2] * Math.Pow(laml, bBBoridata[2]) / Math.Pow(frn, cBBoridata[2]);
                HorizontalLiquidHoldup = A1 * T1_Flow + (1.0 - A1) * T2_Flow;
            }
            else
            {
                HorizontalLiquidHoldup = aBBoridata[beggsBrillFlowRegime-1] * Math.Pow(laml, bBBoridata[beggsBrillFlowRegime-1]) / Math.Pow(frn, cBBoridata[beggsBrillFlowRegime-1]);
            }

            // Liquid velocity number vsl (rho / (g sigma))^0.25, used inside the inclination
            // coefficient B2.
            double LVFrn = vsl * Math.Pow(liquid.Density.Value / (9.80665 * liquid.SurfaceTension.Value), 0.25);

            double sinTheta = Math.Sin(angleInRads);
            double gamma;
            int downhill;

            // B1 = sin(1.8 theta) - sin³(1.8 theta) / 3; a zero angle gives 0, so the inclined
            // holdup equals the horizontal one, and 30 degrees gives about 0.809 - 0.177 = 0.632.
            gamma = Math.Sin(1.8 * angleInRads);
            double B1 = gamma - Math.Pow(gamma, 3.0) / 3.0;

            int vfRegime = 0;
            // Level or uphill flow uses its own regime's coefficients, except distributed flow,
            // which keeps vfRegime 0 and gets no correction; downhill flow always uses set 4.
            if (sinTheta >= 0.0)
            {
                if (beggsBrillFlowRegime >= 1 && beggsBrillFlowRegime <= 3)
                {
                    vfRegime = beggsBrillFlowRegime;
                }
            }
            else
            {
                vfRegime = 4;
            }

            double InclinedLiquidHoldup;
            switch (vfRegime)
            {
                case 1:
                case 3:
                case 4:
                    {
                        double B2 = (1.0 - laml) * (Math.Log(aBBvfdata[vfRegime - 1]) + bBBvfdata[vfRegime - 1] * Math.Log(laml) +
                                     cBBvfdata[vfRegime - 1] * Math.Log(LVFrn) + dBBvfdata[vfRegime - 1] * Math.Log(frn));
                        InclinedLiquidHoldup = HorizontalLiquidHoldup * (1.0 + B2 * B1);
                        break;
                    }
                case 2:
                    {
                        double B2_1 = (1.0 - laml) * (Math.Log(aBBvfdata[0]) + bBBvfdata[0] * Math.Log(laml) +
                                      cBBvfdata[0] * Math.Log(LVFrn) + dBBvfdata[0] * Math.Log(frn));
                        double B2_2 = (1.0 - laml) * (Math.Log(aBBvfdata[2]) + bBBvfdata[2] * Math.Log(laml) +
                                      cBBvfdata[2] * Math.Log(LVFrn) + dBBvfdata[2] * Math.Log(frn));
                        // Transition blends the separately corrected segregated and intermediate
                        // holdups with the same A1 weight used for the horizontal value.
                        InclinedLiquidHoldup = A1 * T1_Flow * (1.0 + B2_1 * B1) + (1.0 - A1) * T2_Flow * (1.0 + B2_2 * B1);
                        break;
                    }
                default:
                    {
                        InclinedLiquidHoldup = HorizontalLiquidHoldup;
                        break;
                    }
            }

            if (sinTheta >= 0)
            {
                downhill = 0;
            }
            else
            {
                downhill = 1;
            }

            double liquidHoldup;

            // The scaling is 0.685 for downhill and 0.924 for level or uphill flow.
            if (downhill == 1)
            {
                liquidHoldup = 0.685 * InclinedLiquidHoldup;
            }
            else
            {
                liquidHoldup = 0.924 * InclinedLiquidHoldup;
            }

            // For example, an inclined holdup of 0.5 on a level pipe scales to 0.462, giving vf
            // 0.538; a result at or beyond 0 or 1 throws.
            vf = 1 - liquidHoldup;

            if (vf <= 0.0 || vf >= 1.0)
            {
                throw new Exception(AHResources.Resources.BeggsBrillInvalidHoldup);
            }

            return vf;
        }



        /// <summary>
        /// To calculate two phase friction factor using Beggs and Brill method
        /// </summary>
        /// <param name="Re">Reynolds number</param>
        /// <param name="laml">Liquid no slip holdup</param>
        /// <param name="vf">Void Fraction</param>
        /// <param name="relRoughness">Relative Roughness i.e. e/D</param>
        /// <returns>Two phase friction factor</returns>
        public static double BeggsAndBrillFrictionFactor(double Re, double laml, double vf, double relRoughness)
        {
            double BBSConstant = -5.23E-2;
            double BBSLinear = 3.182;
            double BBSSquare = -0.8725;
            double BBSFourthPower = 1.853E-2;
            double lnphi, phitp, holdupRatio, liquidHoldup;

            
            // A zero liquid holdup would divide by zero in holdupRatio.
            liquidHoldup = 1 - vf;
            if (liquidHoldup <= 0.0)
            {
                throw new Exception(AHResources.Resources.BeggsBrillPgNegativeHoldup);
            }

            // holdupRatio = laml/H^2. Example: laml 0.3, H 0.5 gives 1.2, so the first branch is
            // used.
            holdupRatio = laml / (liquidHoldup * liquidHoldup);
            if (holdupRatio >= 1.0 && holdupRatio <= 1.2)
            {
                // Within [1, 1.2] the logarithmic form is used; at 1.2 it gives ln(1.44) ≈ 0.365,
                // a multiplier of 1.44.
                lnphi = Math.Log(2.2 * holdupRatio - 1.2);
            }
            else //if holdupRatio < 1.0 || holdupRatio > 1.2
            {
                double lnHoldupRatio = Math.Log(holdupRatio);
                // Outside that band the polynomial denominator in ln y applies; for example, y = 2
                // gives 0.693 / 1.739 ≈ 0.399, a multiplier of about 1.49.
                lnphi = lnHoldupRatio / (BBSConstant + BBSLinear * lnHoldupRatio + BBSSquare * lnHoldupRatio * lnHoldupRatio + BBSFourthPower * Math.Pow(lnHoldupRatio, 4.0));
            }

            phitp = Math.Exp(lnphi);
            // The multiplier scales the Fanning factor that ChurchillFFF returns for the given
            // Reynolds number.
            return phitp * ChurchillFFF(Re, relRoughness);            
        }
    }
}
