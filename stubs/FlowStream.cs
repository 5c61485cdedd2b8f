// Stand-in for the host simulator's material stream, which the library's caller hands in.
// It holds what the caller sets: the mass flow, a vapour phase and a liquid phase.
using System.Collections.Generic;
using System.Linq;
using BelneLia.Hydraulics.Data;

namespace Stubs
{
    public class Phase : IPhase
    {
        public Phase(double density, double massFraction, double viscosity, double pressure, double surfaceTension)
        {
            Density = new RealProperty { Value = density };
            MassFraction = new RealProperty { Value = massFraction };
            Viscosity = new RealProperty { Value = viscosity };
            Pressure = new RealProperty { Value = pressure };
            SurfaceTension = new RealProperty { Value = surfaceTension };
        }

        public RealProperty Density { get; }
        public RealProperty MassFraction { get; }
        public RealProperty Viscosity { get; }
        public RealProperty Pressure { get; }
        public RealProperty SurfaceTension { get; }
    }

    public class FlowStream : IFlowStream
    {
        private readonly Phase mVapour;
        private readonly Phase mLiquid;

        public FlowStream(double massFlow, Phase vapour, Phase liquid)
        {
            MassFlowrate = new RealProperty { Value = massFlow };
            mVapour = vapour;
            mLiquid = liquid;
        }

        public RealProperty MassFlowrate { get; }

        // An absent phase is still returned, with mass fraction 0.
        public IPhase GetPhaseByType(PhaseType type)
        {
            return type == PhaseType.Vapor ? mVapour : mLiquid;
        }

        // Ids count the present phases from 1, vapour before liquid.
        public IPhase GetPhaseByID(int id)
        {
            return PresentPhases().ElementAt(id - 1);
        }

        public IPhase CombinedLiquidPhase
        {
            get { return mLiquid; }
        }

        public int NumberOfPhases
        {
            get { return PresentPhases().Count(); }
        }

        private IEnumerable<IPhase> PresentPhases()
        {
            return new IPhase[] { mVapour, mLiquid }.Where(p => p.MassFraction.Value > 0.0);
        }
    }
}
