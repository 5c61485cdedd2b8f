namespace BelneLia.Hydraulics.Data
{
    public enum PhaseType
    {
        Vapor,
        Liquid
    }

    public interface IPhase
    {
        RealProperty Density { get; }
        RealProperty MassFraction { get; }
        RealProperty Viscosity { get; }
        RealProperty Pressure { get; }
        RealProperty SurfaceTension { get; }
    }

    /// <summary>
    /// The stream that the library's caller hands in.
    /// </summary>
    public interface IFlowStream
    {
        IPhase GetPhaseByType(PhaseType type);

        /// <summary>
        /// Phase ids start from 1.
        /// </summary>
        IPhase GetPhaseByID(int id);

        IPhase CombinedLiquidPhase { get; }
        RealProperty MassFlowrate { get; }
        int NumberOfPhases { get; }
    }
}
