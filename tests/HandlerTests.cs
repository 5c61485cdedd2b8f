/*
 * Drives HydraulicMethodhandler with the example's fluid in a 0.1 m pipe at 0.3 rad. The tests
 * check void fractions per method and a single-phase liquid gradient against a hand-built formula.
 * They also cover two-phase upward gradients, choking, caching and resetting of results, and how
 * failures are wrapped. A fresh handler serves as the reference wherever a reused handler might
 * carry cached state.
 */
using System;
using BelneLia.Hydraulics.HydraulicMethodHandler;
using BelneLia.Hydraulics.HydraulicMethodLib;
using BelneLia.Hydraulics.PropertyUtilities;
using Stubs;
using Xunit;

namespace BelneLia.Hydraulics.Tests
{
    // Through HydraulicMethodhandler as the example joins it: the example's fluid and pipe.
    public class HandlerTests
    {
        /// <summary>
        /// The relative roughness is E / D = 4.5e-4, the value the correlation tests use.
        /// </summary>
        private const double D = 0.1, Angle = 0.3, E = 4.5e-5;

        /// <summary>
        /// The vapour gets mass fraction x and the liquid 1 - x. Pressure defaults to 30e5 Pa, and
        /// the choking test overrides it.
        /// </summary>
        private static FlowStream Stream(double massFlow, double x, double pressure = 30e5)
        {
            return new FlowStream(massFlow, new Phase(20.0, x, 1.5e-5, pressure, 0.0), new Phase(800.0, 1.0 - x, 1e-3, pressure, 0.02));
        }

        private static double PressureGradient(HydraulicMethodhandler handler, FlowStream stream, VoidFractionMethodEnum vf,
                                               PressureGradientMethodEnum pg, out bool isChoked)
        {
            // The ref argument must be assigned before the call.
            isChoked = false;
            return handler.CalculateDP_DLInPipe(stream, D, Angle, E, vf, pg, ref isChoked);
        }

        [Fact]
        public void VoidFractionByMethod()
        {
            var handler = new HydraulicMethodhandler();
            var stream = Stream(5.0, 0.05);

            double homogeneous = handler.CalculateVoidFraction(stream, D, Angle, E, VoidFractionMethodEnum.Homogeneous);
            double htfs = handler.CalculateVoidFraction(stream, D, Angle, E, VoidFractionMethodEnum.HTFS);
            double beggsBrill = handler.CalculateVoidFraction(stream, D, Angle, E, VoidFractionMethodEnum.BeggsAndBrill);

            // No slip gives 0.05·800 / (0.05·800 + 0.95·20) = 40 / 59 ≈ 0.678.
            Assert.Equal(0.05 * 800 / (0.05 * 800 + 0.95 * 20), homogeneous, 12);
            // HTFS slip is above 1, so its void fraction lies below the no-slip one.
            Assert.InRange(htfs, 0.0, homogeneous);
            Assert.InRange(beggsBrill, 0.0, 1.0);
            // Eaton gives FEMPTY here instead of throwing.
            Assert.Equal(RealValue.FEMPTY, handler.CalculateVoidFraction(stream, D, Angle, E, VoidFractionMethodEnum.Eaton));
        }

        [Fact]
        public void SinglePhaseLiquidPressureGradient()
        {
            double massFlow = 20.0;
            // x = 0 leaves only the liquid phase.
            double pg = PressureGradient(new HydraulicMethodhandler(), Stream(massFlow, 0.0), VoidFractionMethodEnum.Homogeneous,
                                         PressureGradientMethodEnum.Homogeneous, out bool isChoked);

            // G = 20 / 0.007854 ≈ 2546 kg/(m² s) and v = G / 800 ≈ 3.18 m/s.
            double G = massFlow / (Math.PI * D * D / 4), v = G / 800;
            double f = PipeFlow.ChurchillFFF(G * D / 1e-3, E / D);
            // Friction plus gravity is divided by the acceleration term. Here 1 - 3.18²·800 / 30e5
            // ≈ 0.9973.
            double expected = (-2 * f * 800 * v * v / D - 9.80665 * Math.Sin(Angle) * 800) / (1 - v * v * 800 / 30e5);
            Assert.Equal(expected, pg, 9);
            Assert.False(isChoked);
        }

        [Theory]
        [InlineData(VoidFractionMethodEnum.Homogeneous, PressureGradientMethodEnum.Homogeneous)]
        [InlineData(VoidFractionMethodEnum.HTFS, PressureGradientMethodEnum.HTFS)]
        [InlineData(VoidFractionMethodEnum.BeggsAndBrill, PressureGradientMethodEnum.BeggsAndBrill)]
        public void TwoPhaseUpwardPressureGradientIsNegative(VoidFractionMethodEnum vf, PressureGradientMethodEnum pg)
        {
            // The pipe rises at 0.3 rad, so pressure must fall along it for every paired method.
            double result = PressureGradient(new HydraulicMethodhandler(), Stream(5.0, 0.05), vf, pg, out bool isChoked);

            Assert.InRange(result, -1e5, -100.0);
            Assert.False(isChoked);
        }

        [Fact]
        public void ChokedFlowReturnsEmpty()
        {
            // 50 kg/s at only 1e4 Pa makes the flow choke, so the flag is set and the gradient is
            // FEMPTY.
            double pg = PressureGradient(new HydraulicMethodhandler(), Stream(50.0, 0.05, 1e4), VoidFractionMethodEnum.Homogeneous,
                                         PressureGradientMethodEnum.Homogeneous, out bool isChoked);

            Assert.True(isChoked);
            Assert.Equal(RealValue.FEMPTY, pg);
        }

        [Fact]
        public void ResultsAreCachedUntilAnInputIsSet()
        {
            var stream = Stream(5.0, 0.05);
            var handler = new HydraulicMethodhandler();
            // Caches a Beggs and Brill void fraction, which the Homogeneous request that follows
            // must not pick up.
            handler.CalculateVoidFraction(stream, D, Angle, E, VoidFractionMethodEnum.BeggsAndBrill);
            // A void fraction cached for another method or another stream is not reused.
            double pg = PressureGradient(handler, stream, VoidFractionMethodEnum.Homogeneous, PressureGradientMethodEnum.BeggsAndBrill, out _);

            // The stored void fraction is now the no-slip 40 / 59, so the second call replaced the
            // first result.
            Assert.Equal(0.05 * 800 / (0.05 * 800 + 0.95 * 20), handler.VoidFraction.Value, 12);
            Assert.Equal(pg, handler.PressureGradient.Value);
            // A fresh handler gives the same gradient, so nothing cached from the first call
            // changed it.
            Assert.Equal(PressureGradient(new HydraulicMethodhandler(), stream, VoidFractionMethodEnum.Homogeneous,
                                          PressureGradientMethodEnum.BeggsAndBrill, out _), pg, 9);
            // A different stream, x = 0.2, on the reused handler must also match a fresh handler.
            var other = Stream(5.0, 0.2);
            Assert.Equal(PressureGradient(new HydraulicMethodhandler(), other, VoidFractionMethodEnum.Homogeneous, PressureGradientMethodEnum.BeggsAndBrill, out _),
                         PressureGradient(handler, other, VoidFractionMethodEnum.Homogeneous, PressureGradientMethodEnum.BeggsAndBrill, out _), 9);

            // Assigning roughness to itself still clears both stored results to FEMPTY.
            handler.Roughness = handler.Roughness;
            Assert.Equal(RealValue.FEMPTY, handler.VoidFraction.Value);
            Assert.Equal(RealValue.FEMPTY, handler.PressureGradient.Value);
        }

        [Fact]
        public void NoFlowFailsWithTheMethodWrapper()
        {
            // Zero mass flow makes Beggs and Brill find no regime, and the handler wraps that
            // error in its own message.
            var ex = Assert.Throws<Exception>(() => new HydraulicMethodhandler().CalculateVoidFraction(
                Stream(0.0, 0.05), D, Angle, E, VoidFractionMethodEnum.BeggsAndBrill));

            Assert.Equal("CalculateVoidFraction failed.", ex.Message);
            Assert.Equal("Beggs and Brill: no flow regime fits the no-slip holdup and Froude number.", ex.InnerException.Message);

            // Zero mixture velocity gives a NaN Reynolds number, which must not pass as a gradient.
            ex = Assert.Throws<Exception>(() => PressureGradient(new HydraulicMethodhandler(), Stream(0.0, 0.05), VoidFractionMethodEnum.Homogeneous,
                                                                 PressureGradientMethodEnum.Homogeneous, out _));
            Assert.Equal("Homogeneous pressure gradient: the Reynolds number is not positive.", ex.InnerException.Message);
        }
    }
}
