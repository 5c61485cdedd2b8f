/*
 * Parses five invariant-culture numbers from the command line and builds a fixed gas–liquid stream
 * from the first two. It writes the pipe diameter, inclination and roughness into a
 * HydraulicMethodhandler. It then prints one void fraction per VoidFractionMethodEnum value and
 * one pressure gradient per PressureGradientMethodEnum value. Every calculation runs inside
 * Report, so one failing method prints its error and the loops go on. Finally it sets roughness
 * again and prints the handler's stored results.
 */
using System;
using System.Globalization;
using BelneLia.Hydraulics.Data;
using BelneLia.Hydraulics.HydraulicMethodHandler;
using Stubs;

// dotnet run --project example -- MASSFLOW VAPOURFRACTION DIAMETER ANGLE ROUGHNESS
// (kg/s, vapour mass fraction, m, radians, m)
if (args.Length != 5)
{
    Console.WriteLine("usage: MASSFLOW VAPOURFRACTION DIAMETER ANGLE ROUGHNESS (kg/s, -, m, rad, m)");
    return 1;
}
// double.Parse throws on text that is not a number, and nothing here catches it; the invariant
// culture makes "." the decimal point in every locale.
double[] a = Array.ConvertAll(args, s => double.Parse(s, CultureInfo.InvariantCulture));
// The liquid gets 1 - x, so the two fractions sum to 1; with x = 0 the stub stream treats the
// vapour as absent.
double x = a[1];

// Fixed fluid: gas 20 kg/m3, 1.5e-5 Pa s; liquid 800 kg/m3, 1e-3 Pa s, 0.02 N/m; both at 30e5 Pa.
var stream = new FlowStream(a[0], new Phase(20.0, x, 1.5e-5, 30e5, 0.0), new Phase(800.0, 1.0 - x, 1e-3, 30e5, 0.02));

var handler = new HydraulicMethodhandler();
// Set changes the handler's own RealProperty in place, and the assignment then passes it back
// through the handler's setter.
handler.Diameter = Set(handler.Diameter, a[2]);
handler.InclinationRads = Set(handler.InclinationRads, a[3]);
handler.Roughness = Set(handler.Roughness, a[4]);
handler.FlowStream = stream;
// Reads the values back from the handler so every later call uses what the handler holds.
double d = handler.Diameter.Value, angle = handler.InclinationRads.Value, e = handler.Roughness.Value;

foreach (VoidFractionMethodEnum method in Enum.GetValues<VoidFractionMethodEnum>())
{
    Report($"void fraction, {method}", () =>
        $"{handler.CalculateVoidFraction(handler.FlowStream, d, angle, e, method):G6}");
}

foreach (PressureGradientMethodEnum method in Enum.GetValues<PressureGradientMethodEnum>())
{
    // Setting an input clears the handler's cached results.
    handler.FlowStream = stream;
    // Pairs each gradient method with the void-fraction method of the same name, for example HTFS
    // with HTFS; a name with no match falls back to Homogeneous.
    if (!Enum.TryParse(method.ToString(), out VoidFractionMethodEnum vfMethod))
    {
        vfMethod = VoidFractionMethodEnum.Homogeneous;
    }
    Report($"pressure gradient, {method} (void fraction {vfMethod})", () =>
    {
        bool isChoked = false;
        // The handler reports choking through the ref flag, which is reset to false for every
        // method.
        double pg = handler.CalculateDP_DLInPipe(handler.FlowStream, d, angle, e, vfMethod, method, ref isChoked);
        return $"{pg:G6} Pa/m, isChoked {isChoked}, read back {handler.PressureGradient.Value:G6}";
    });
}

// Setting roughness to its current value still counts as setting an input, so the values printed
// next show the cleared state.
handler.Roughness = Set(handler.Roughness, e);
Console.WriteLine($"after setting Roughness again: VoidFraction {handler.VoidFraction.Value:G6}, PressureGradient {handler.PressureGradient.Value:G6}");
return 0;

static RealProperty Set(RealProperty property, double value)
{
    property.Value = value;
    return property;
}

// A failing method may wrap its cause, so the inner message is printed too, or nothing when there
// is no inner exception.
static void Report(string name, Func<string> calculate)
{
    try
    {
        Console.WriteLine($"{name}: {calculate()}");
    }
    catch (Exception ex)
    {
        Console.WriteLine($"{name}: {ex.Message} {ex.InnerException?.Message}");
    }
}
