/*
 * Calls the correlation functions directly with fixed numbers and checks ranges, edge values and
 * worked results. These are the HTFS slip and friction, the Beggs and Brill holdup and friction
 * multiplier, the Churchill factor and the acceleration correction.
 */
using System;
using BelneLia.Hydraulics.HydraulicMethodLib;
using BelneLia.Hydraulics.HTFSMethodLib;
using BelneLia.Hydraulics.PropertyUtilities;
using Stubs;
using Xunit;

namespace BelneLia.Hydraulics.Tests
{
    public class CorrelationTests
    {
        [Fact]
        public void HtfsSlipRatio()
        {
            // G = 636.6 is 5 kg/s through a 0.1 m pipe (5 / 0.007854), and 17.2 degrees is about
            // 0.3 rad.
            double gasLiquid = TwoPhaseFlow.SlipRatioInPipe(800, 20, 1e-3, 1.5e-5, 0.05, 636.6, 17.2);

            Assert.InRange(gasLiquid, 1.01, 100.0);
            // Vapour fractions of 0 and 1 take the single-phase branch and give a slip of exactly
            // 1.
            Assert.Equal(1.0, TwoPhaseFlow.SlipRatioInPipe(800, 20, 1e-3, 1.5e-5, 0.0, 636.6, 17.2));
            Assert.Equal(1.0, TwoPhaseFlow.SlipRatioInPipe(800, 20, 1e-3, 1.5e-5, 1.0, 636.6, 17.2));
        }

        [Fact]
        public void HtfsFrictionIsBelowLiquidAlone()
        {
            var stream = new FlowStream(5.0, new Phase(20, 0.05, 1.5e-5, 30e5, 0), new Phase(800, 0.95, 1e-3, 30e5, 0.02));
            double G = 636.6, D = 0.1, GL = 0.95 * G;
            // This is the liquid's frictional gradient if it flowed alone; 4.5e-4 is 4.5e-5 m
            // roughness over 0.1 m.
            double liquidAlone = -2 * PipeFlow.ChurchillFFF(GL * D / 1e-3, 4.5e-4) * GL * GL / (800 * D);

            // The two-phase result must be at least 1 Pa/m more negative than the liquid-alone
            // value, yet above -1e5.
            Assert.InRange(TwoPhaseFlow.FrictionalPressureGradientInPipe(stream, G, D, 4.5e-4), -1e5, liquidAlone - 1.0);
        }

        [Fact]
        public void BeggsBrillDownhillTransitionBlendsHoldups()
        {
            var liquid = new Phase(800, 1.0, 1e-3, 30e5, 0.02);

            Assert.Equal(0.8788, PipeFlow.BeggsAndBrillVoidFraction(liquid, -0.1, 0.1, 1.0, 0.5), 4);
        }

        [Fact]
        public void ChurchillLaminarIsSixteenOverRe()
        {
            // At Re = 100 the flow is laminar, so the Fanning factor is 16 / 100 = 0.16 to 12
            // places.
            Assert.Equal(16.0 / 100.0, PipeFlow.ChurchillFFF(100.0, 1e-3), 12);
        }

        [Fact]
        public void AccelerationCorrection()
        {
            // The expected 0.9 matches 1 - 10·10·1000 / 1e6. With 1e5 that product reaches 1, and
            // the result is FEMPTY.
            Assert.Equal(0.9, PipeFlow.aDPDZcorrection(10, 10, 1000, 1e6), 12);
            Assert.Equal(RealValue.FEMPTY, PipeFlow.aDPDZcorrection(10, 10, 1000, 1e5));
        }

        [Fact]
        public void BeggsBrillFrictionUsesLogFormBetweenOneAndOnePointTwo()
        {
            // y = laml / (1 - vf)^2 = 0.275 / 0.25 = 1.1
            double multiplier = PipeFlow.BeggsAndBrillFrictionFactor(1e5, 0.275, 0.5, 1e-4) / PipeFlow.ChurchillFFF(1e5, 1e-4);

            // Dividing by the Churchill factor leaves only the multiplier, expected to be 2.2·1.1
            // - 1.2 = 1.22.
            Assert.Equal(2.2 * 1.1 - 1.2, multiplier, 9);
        }
    }
}
