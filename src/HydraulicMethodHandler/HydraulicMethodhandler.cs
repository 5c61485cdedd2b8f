/*
 * Computes the void fraction and the pressure gradient along a pipe for a single- or two-phase
 * flow stream, choosing among correlations by enum. Both calculation methods take their stream,
 * geometry and method as arguments and store their results in mVF and mPG. The VoidFraction and
 * PressureGradient getters return those results only while the matching updated flag is set;
 * otherwise they overwrite the value with the empty marker. Setting the stream, property package
 * or any geometry property clears both flags. CalculateDP_DLInPipe reuses the cached void fraction
 * when the stored inputs match and otherwise calls CalculateVoidFraction first. It then divides
 * the summed friction and elevation gradients by an acceleration correction that also signals
 * choking.
 */
using System;
using BelneLia.Hydraulics.Data;
using BelneLia.Hydraulics.HydraulicMethodLib;
using BelneLia.Hydraulics.PropertyUtilities;
using BelneLia.Hydraulics.HTFSMethodLib;

namespace BelneLia.Hydraulics.HydraulicMethodHandler
{
    /// <summary>
    /// Contract for a pipe-segment calculator: geometry and method choices are settable properties,
    /// results are read-only properties, and the two calculations take all their inputs explicitly.
    /// </summary>
    public interface IPipeFlow
    {
        RealProperty Diameter { get; set; }
        RealProperty InclinationRads { get; set; }
        RealProperty Roughness { get; set; }
        RealProperty VoidFraction { get; }
        RealProperty PressureGradient { get; }
        BooleanProperty IsChoked { get; set; }
        IFlowStream FlowStream { get; set; }
        IPhysicalPropertyPackage PPPOfFluid { get; set; }
        VoidFractionMethodEnum VoidFractionMethod { get; set; }
        PressureGradientMethodEnum PressureGradientMethod { get; set; }

        double CalculateVoidFraction(IFlowStream Stream, double diam, double inclinationRads,
                                     double Roughness, VoidFractionMethodEnum method);

        /// <summary>
        /// isChoked is passed by ref so a choking flag comes back together with the gradient; the
        /// implementation resets it to false on entry.
        /// </summary>
        double CalculateDP_DLInPipe(IFlowStream Stream, double diam, double inclinationRads, double Roughness,
                                    VoidFractionMethodEnum method, PressureGradientMethodEnum pgcor,
                                    ref bool isChoked);
    }


    /// <summary>
    /// Only Homogeneous, HTFS and BeggsAndBrill have cases in CalculateDP_DLInPipe; Default and
    /// every other member reach its default branch and give the empty marker.
    /// </summary>
    public enum PressureGradientMethodEnum
    {
        Default = -1,
        Homogeneous,
        HTFS,
        DunsAndRos,
        HagedornAndBrown,
        BeggsAndBrill,
        Orkiszewski
    }

    /// <summary>
    /// CalculateVoidFraction handles Homogeneous, HTFS and BeggsAndBrill; Default, DunsAndRos,
    /// HagedornAndBrown and Eaton return the empty marker without setting the cache.
    /// </summary>
    public enum VoidFractionMethodEnum
    {
        Default = -1,
        Homogeneous,
        HTFS,
        DunsAndRos,
        HagedornAndBrown,
        BeggsAndBrill,
        Eaton
    }




    /// <summary>
    /// The result properties mVF and mPG are created once in the constructor and only their Value
    /// changes afterwards, while the input properties can be replaced wholesale through their
    /// setters.
    /// </summary>
    public class HydraulicMethodhandler : IPipeFlow
    {
        private RealProperty mDiam;
        private RealProperty mAngle;
        private RealProperty mRoughness;
        private RealProperty mVF;
        private RealProperty mPG;
        private BooleanProperty mChoked;

        private VoidFractionMethodEnum mVFMethod;
        private PressureGradientMethodEnum mPGMethod;

        private IFlowStream mStream;
        private IPhysicalPropertyPackage mIPPP;

        //These booleans are used to check whether the items have been calculated within this operation,
        //or whether a default value is being used as there hasn't been any previous calculation.
        private bool mVFUpdated;
        private bool mPGUpdated;
        //The stream, diameter, angle and method that the cached void fraction was calculated with.
        private (IFlowStream, double, double, VoidFractionMethodEnum) mVFInputs;

        #region Constructor

        public HydraulicMethodhandler()
        {
            // Every property object must exist before any getter or calculation runs, because the
            // getters and calculations write straight into mVF.Value and mPG.Value.
            initHydraulicMethodhandler();
        }

        #endregion


        #region Properties

        public IPhysicalPropertyPackage PPPOfFluid
        {
            get {
                try
                {
                    return mIPPP;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set {
                // Replacing the package clears both result flags, even though neither calculation
                // in this class reads mIPPP.
                this.mIPPP = value;
                initialiseBooleanVariable();
            }
        }

        public IFlowStream FlowStream
        {
            get
            {
                try
                {
                    return mStream;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
            set
            {
                // A new stream clears both updated flags, so the getters report empty until a
                // calculation runs again, and the cache check in CalculateDP_DLInPipe fails
                // because mVFUpdated is false.
                this.mStream = value;
                initialiseBooleanVariable();
            }
        }

        public RealProperty Diameter
        {
            get { return mDiam; }
            set
            {
                // Assigning a new property object clears the result flags; changing Value on the
                // existing object does not.
                this.mDiam = value;
                initialiseBooleanVariable();
            }
        }

        public RealProperty InclinationRads
        {
            get { return mAngle; }
            set
            {
                this.mAngle = value;
                initialiseBooleanVariable();
            }
        }

        public RealProperty Roughness
        {
            get { return mRoughness; }
            set
            {
                this.mRoughness = value;
                initialiseBooleanVariable();
            }
        }

        public RealProperty VoidFraction
        {
            get
            {
                // The empty marker is written into the shared mVF object itself, so any caller
                // holding that object sees its earlier value replaced as well.
                if (!mVFUpdated)
                {
                    //Return EMPTY value if a calcluation has not been performed.
                    mVF.Value = RealValue.FEMPTY;
                }
                return mVF;
            }
        }

        public RealProperty PressureGradient
        {
            get
            {
                // Reading this before a successful gradient calculation, or after a choked one,
                // overwrites mPG.Value with the empty marker.
                if (!mPGUpdated)
                {
                    //Return EMPTY value if a calcluation has not been performed.
                    mPG.Value = RealValue.FEMPTY;
                }
                return mPG;
            }
        }

        public BooleanProperty IsChoked
        {
            // CalculateDP_DLInPipe never sets this property; it reports choking only through its
            // ref argument.
            get { return mChoked; }
            set { this.mChoked = value; }
        }

        /// <summary>
        /// The two method selections are stored only; each calculation uses the method passed to it
        /// as an argument.
        /// </summary>
        public VoidFractionMethodEnum VoidFractionMethod
        {
            get { return mVFMethod; }
            set { this.mVFMethod = value; }
        }

        public PressureGradientMethodEnum PressureGradientMethod
        {
            get { return mPGMethod; }
            set { this.mPGMethod = value; }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Each branch writes mVF.Value, but the flag and the input tuple are stored only after a
        /// branch succeeds, so an exception leaves the previous cache flag and inputs in place.
        /// </summary>
        public double CalculateVoidFraction(IFlowStream Stream, double diameter, double inclinationRads, double Roughness, VoidFractionMethodEnum vfcor)
        {
            double relRoughness, slipRatio;
            IPhase liquidPhase;
            IPhase combinedLiquidPhase;
            IPhase vaporPhase;

            try
            {
                liquidPhase = Stream.GetPhaseByType(PhaseType.Liquid);
                combinedLiquidPhase = Stream.CombinedLiquidPhase;
                vaporPhase = Stream.GetPhaseByType(PhaseType.Vapor);
                relRoughness = Roughness / diameter;
                slipRatio = 1.0;

                double vsg = 0.0;
                double vsl = 0.0;
                double vm = 0.0;

                switch (vfcor)
                {
                    case VoidFractionMethodEnum.Homogeneous :
                        // Homogeneous passes the slip ratio of 1 set above, treating gas and
                        // liquid as moving at one speed.
                        mVF.Value = TwoPhaseFlow.VoidFractionInPipe(combinedLiquidPhase.Density.Value, vaporPhase.Density.Value, vaporPhase.MassFraction.Value, slipRatio);
                        break;
                    case VoidFractionMethodEnum.HTFS:
                        // The HTFS slip correlation is given the angle in degrees; for example,
                        // 0.5236 rad becomes 30.0.
                        double angleInDegrees = 180.0 * inclinationRads / Math.PI;
                        double flowArea = HTFSUtility.FlowArea(diameter);
                        double massFlux = HTFSUtility.CalculateMassFlux(Stream.MassFlowrate.Value, flowArea);
                        // The absolute mass flux is passed, so reversing the flow direction yields
                        // the same slip ratio as forward flow.
                        slipRatio = TwoPhaseFlow.SlipRatioInPipe(combinedLiquidPhase.Density.Value,
                                                                  vaporPhase.Density.Value,
                                                                  combinedLiquidPhase.Viscosity.Value,
                                                                  vaporPhase.Viscosity.Value,
                                                                  vaporPhase.MassFraction.Value,
                                                                  Math.Abs(massFlux), angleInDegrees);
                        mVF.Value = TwoPhaseFlow.VoidFractionInPipe(combinedLiquidPhase.Density.Value, vaporPhase.Density.Value, vaporPhase.MassFraction.Value, slipRatio);
                        break;
                    case VoidFractionMethodEnum.BeggsAndBrill:
                        PipeFlow.GetSupVelocities(Stream, diameter, ref vsg, ref vsl, ref vm);

                        // vm = 0 (no flow) gives NaN holdup and a Froude number of zero.
                        // BeggsAndBrillVoidFraction then fails.
                        double noSlipHoldup = vsl / vm;
                        // Froude number vm²/(g D); for example, vm 1.1 and D 0.1 give 1.21/0.9807
                        // ≈ 1.23.
                        double frn = vm * vm / (9.80665 * diameter);

                        // The combined liquid phase supplies the density and surface tension for
                        // the liquid velocity number; the angle stays in radians here.
                        mVF.Value = PipeFlow.BeggsAndBrillVoidFraction(combinedLiquidPhase, inclinationRads, noSlipHoldup, frn, vsl);
                        break;
                    default:
                        // Unhandled methods return the empty marker without setting mVFUpdated or
                        // the input tuple.
                        return RealValue.FEMPTY;
                }

                mVFUpdated = true;
                // Recording the inputs lets CalculateDP_DLInPipe skip recomputation when it is
                // called with the same stream, diameter, angle and method.
                mVFInputs = (Stream, diameter, inclinationRads, vfcor);
                return mVF.Value;
            }
            catch (Exception e)
            {
                // Any exception inside the try is rethrown wrapped with this method's name,
                // keeping the original as the inner exception.
                throw new Exception(String.Format(AHResources.Resources.MethodFailed, "CalculateVoidFraction"), e);
            }
        }

        public double CalculateDP_DLInPipe(IFlowStream Stream, double diameter, double inclinationRads, double Roughness, VoidFractionMethodEnum vfcor, PressureGradientMethodEnum pgcor, ref Boolean isChoked)
        {
            // Cleared first, so a normal return, an empty return or an exception never leaves a
            // stale choked state in the caller's variable.
            isChoked = false;

            IPhase vaporPhase = Stream.GetPhaseByType(PhaseType.Vapor);
            IPhase combinedLiquidPhase = Stream.CombinedLiquidPhase;
            IPhase liquidPhase = Stream.GetPhaseByType(PhaseType.Liquid);

            // Relative roughness e/D; for example, 0.00005 over 0.1 gives 0.0005, which every
            // friction-factor call below uses.
            double relRoughness = Roughness / diameter;

            double flowArea = HTFSUtility.FlowArea(diameter);
            // G is the mass flowrate over the flow area; the single-phase terms and the HTFS
            // friction both work from this flux.
            double massFlux = HTFSUtility.CalculateMassFlux(Stream.MassFlowrate.Value, flowArea);

            double dp_dl_friction = RealValue.FEMPTY;
            double dp_dl_elevation = RealValue.FEMPTY;

            double av = RealValue.FEMPTY;

            // A cached void fraction is reused only when it was calculated from the same stream,
            // diameter, angle and method.
            if (this.mVFUpdated && this.mVFInputs.Equals((Stream, diameter, inclinationRads, vfcor)))
            {
                // Reading through the getter keeps the stored value, because mVFUpdated is true on
                // this path.
                av = this.VoidFraction.Value;
            }
            else
            {
                // This call sits outside the try, so its own wrapped exception propagates without
                // a second wrapper; av feeds only the Beggs-and-Brill branch below, yet it is
                // obtained for every phase count and method.
                av = this.CalculateVoidFraction(Stream, diameter, inclinationRads, relRoughness, vfcor);
            }

            try
            {
                double accelerationCorrection = 1.0;
                switch (Stream.NumberOfPhases)
                {
                    case 1: //In single phase flow
                        // The one phase present is fetched by ID 1, and its density and viscosity
                        // drive the friction, elevation and acceleration terms.
                        liquidPhase = Stream.GetPhaseByID(1);
                        // With the velocity G/rho the friction term equals -2 f rho v^2 / D.
                        double velocity = massFlux / liquidPhase.Density.Value;
                        // Re = G D / mu, which equals rho v D / mu since v = G / rho.
                        double re = massFlux * diameter / liquidPhase.Viscosity.Value;
                        dp_dl_friction = -2.0 * liquidPhase.Density.Value * velocity * velocity
                                       * PipeFlow.ChurchillFFF(re, relRoughness) / diameter;
                        // Elevation term -g sin(theta) rho: a positive angle makes the gradient
                        // more negative, and a level pipe contributes zero.
                        dp_dl_elevation = -9.80665 * Math.Sin(inclinationRads) * liquidPhase.Density.Value;
                        // Both velocity arguments are the single-phase velocity, so the ratio
                        // checked is rho v² / P.
                        accelerationCorrection = PipeFlow.aDPDZcorrection(velocity, velocity, liquidPhase.Density.Value,
                                                                          liquidPhase.Pressure.Value);
                        break;
                    case 2: //In two phase flow
                        vaporPhase = Stream.GetPhaseByType(PhaseType.Vapor);
                        liquidPhase = Stream.GetPhaseByType(PhaseType.Liquid);
                        combinedLiquidPhase = Stream.CombinedLiquidPhase;

                        double vm = 0.0, vsg = 0.0, vsl = 0.0;
                        PipeFlow.GetSupVelocities(Stream, diameter, ref vsg, ref vsl, ref vm);

                        // The no-slip holdup is the liquid share of the mixture velocity; for
                        // example, vsl 0.1 and vsg 1.0 give vm 1.1 and a holdup of 0.0909, so
                        // densities of 900 and 10 mix to about 90.9.
                        double noSlipHoldup = vsl / vm;
                        double NoSlipMixViscosity = noSlipHoldup * combinedLiquidPhase.Viscosity.Value + (1.0 - noSlipHoldup) * vaporPhase.Viscosity.Value;
                        double NoSlipMixDensity = noSlipHoldup * combinedLiquidPhase.Density.Value + (1.0 - noSlipHoldup) * vaporPhase.Density.Value;

                        switch (pgcor)
                        {
                            case PressureGradientMethodEnum.Homogeneous :
                                re = NoSlipMixDensity * vm * diameter / NoSlipMixViscosity;

                                // Writing !(re > 0) also rejects NaN, for example from vm = 0,
                                // which a test of re <= 0 would let through.
                                if (!(re > 0.0))
                                {
                                    throw new Exception(AHResources.Resources.HomogeneousPGInvalidRe);
                                }

                                dp_dl_friction = -2.0 * PipeFlow.ChurchillFFF(re, relRoughness) * NoSlipMixDensity * vm * vm / diameter;
                                dp_dl_elevation = -9.80665 * Math.Sin(inclinationRads) * NoSlipMixDensity;
                                break;
                            case PressureGradientMethodEnum.HTFS:
                                // HTFS friction comes from the stream and mass flux, while its
                                // elevation term still uses the no-slip mixture density.
                                dp_dl_friction = TwoPhaseFlow.FrictionalPressureGradientInPipe(Stream, massFlux, diameter, relRoughness);
                                dp_dl_elevation = -9.80665 * Math.Sin(inclinationRads) * NoSlipMixDensity;
                                break;
                            case PressureGradientMethodEnum.BeggsAndBrill:
                                re = NoSlipMixDensity * vm * diameter / NoSlipMixViscosity;

                                if (!(re > 0.0))
                                {
                                    throw new Exception(AHResources.Resources.BeggsBrillPGInvalidRe);
                                }

                                // Beggs and Brill scales the Churchill factor by a
                                // holdup-dependent multiplier built from the void fraction av
                                // obtained above.
                                dp_dl_friction = -2.0 * PipeFlow.BeggsAndBrillFrictionFactor(re, noSlipHoldup, av, relRoughness) * NoSlipMixDensity * vm * vm / diameter;
                                // Elevation uses the slip mixture density from av; for example, av
                                // 0.6 with densities 10 and 900 gives 6 + 360 = 366.
                                dp_dl_elevation = -9.80665 * Math.Sin(inclinationRads) * (vaporPhase.Density.Value * av + combinedLiquidPhase.Density.Value * (1.0 - av));
                                break;
                            default:
                                // Unhandled two-phase methods return the empty marker before mPG
                                // or its flag is changed.
                                return RealValue.FEMPTY;
                        }

                        // The two-phase correction uses vm times vsg with the liquid-phase density
                        // and pressure.
                        accelerationCorrection = PipeFlow.aDPDZcorrection(vm, vsg, liquidPhase.Density.Value,
                                                                           liquidPhase.Pressure.Value);
                        break;
                    default:
                        // Phase counts other than one or two give the empty marker, likewise
                        // leaving mPG and its flag untouched.
                        return RealValue.FEMPTY;
                }

                // aDPDZcorrection returns the empty marker when its ratio lies outside [0, 1), and
                // that is treated as choked flow; clearing the flag makes PressureGradient read
                // empty.
                if (accelerationCorrection == RealValue.FEMPTY)
                {
                    isChoked = true;
                    mPGUpdated = false;
                    return RealValue.FEMPTY;
                }

                mPGUpdated = true;
                // For example, a friction term of -200 and an elevation term of -4905 with a
                // correction of 0.9 give -5105 / 0.9 ≈ -5672.2.
                mPG.Value = (dp_dl_friction + dp_dl_elevation) / accelerationCorrection;
                return mPG.Value;
            }
            catch (Exception e)
            {
                // Exceptions from the phase-count branches are wrapped with this method's name,
                // with the original kept as the inner exception.
                throw new Exception(String.Format(AHResources.Resources.MethodFailed, "CalculateDP_DLInPipe"), e);
            }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Creates every property with a description, default and bounds: diameter 0 to 10, angle
        /// -pi/2 to pi/2, roughness 0 to 0.05 and void fraction 0 to 1.
        /// </summary>
        private void initHydraulicMethodhandler()
        {
            mDiam = new RealProperty();
            mDiam.Description = AHResources.Resources.PipeDiam;
            mDiam.DefaultValue = 0.0;
            mDiam.LBound = 0;
            mDiam.UBound = 10;
            mDiam.Value = 0.0;

            mAngle = new RealProperty();
            mAngle.Description = AHResources.Resources.PipeAngle;
            mAngle.DefaultValue = 0.0;
            mAngle.LBound = -Math.PI / 2.0;
            mAngle.UBound = Math.PI / 2.0;
            mAngle.Value = 0.0;

            mRoughness = new RealProperty();
            mRoughness.Description = AHResources.Resources.PipeRoughness;
            mRoughness.DefaultValue = 0.0;
            mRoughness.LBound = 0.0;
            mRoughness.UBound = 0.05;
            mRoughness.Value = 0.0;

            mVF = new RealProperty();
            mVF.Description = AHResources.Resources.VoidFrac;
            mVF.DefaultValue = 1.0;
            mVF.LBound = 0.0;
            mVF.UBound = 1.0;
            // The void fraction starts at the empty marker even though its default is 1.
            mVF.Value = RealValue.FEMPTY;

            mPG = new RealProperty();
            mPG.Description = AHResources.Resources.PressureGrad;
            mPG.DefaultValue = 0.0;
            mPG.Value = 0.0;

            mChoked = new BooleanProperty();
            mChoked.Description = AHResources.Resources.FlowChoked;
            mChoked.DefaultValue = false;
            mChoked.Value = false;

            // Both updated flags start false, so results read empty until they are calculated.
            initialiseBooleanVariable();
        }

        /// <summary>
        /// Called by the constructor and by every input setter; it clears only the flags, not the
        /// stored values, which the getters overwrite later.
        /// </summary>
        private void initialiseBooleanVariable()
        {
            this.mVFUpdated = false;
            this.mPGUpdated = false;
        }

        #endregion
    }
}
