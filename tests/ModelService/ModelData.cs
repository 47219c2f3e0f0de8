namespace Tests.ModelService
{
    using System.IO;
    using System.Linq;
    using System.Text;

    using global::Calculation.Data;
    using global::Calculation.History;
    using global::ModelService.Calculation;
    using global::ModelService.Component;
    using global::ModelService.Component.Mechanism;
    using global::SyneRia.Extensions;

    /// <summary>
    /// Builds model objects the way the program reads them: from DataContract XML as its profile
    /// files hold them, and the calculation inputs as CalculationSource hands them on.
    /// </summary>
    internal static class ModelData
    {
        internal const string XmlNs = "xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"";

        internal static T Read<T>(string xml)
            => RuntimeSerializationExtensions.Deserialize<T>(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

        /// <summary>The XML of an input item: symbol, standard value, unit, and ranges if any.</summary>
        internal static string ElementXml(string tag, string symbol, decimal value, string unitType = "None", string unit = "", string ranges = "", string extra = "")
            => $"<{tag}><Symbol><String>{symbol}</String></Symbol>"
                + $"<ValueProvider><DisplayDecimalScale>3</DisplayDecimalScale><StandardValue>{value}</StandardValue></ValueProvider>"
                + (ranges == "" ? "" : $"<ValidationProvider><Validations>{ranges}</Validations></ValidationProvider>")
                + $"<UnitTypeProvider><UnitType>{unitType}</UnitType><SelectedUnit>{unit}</SelectedUnit></UnitTypeProvider>{extra}</{tag}>";

        internal static Element Element(string symbol, decimal value, string unitType = "None", string unit = "", string ranges = "")
            => Read<Element>(ElementXml("Element", symbol, value, unitType, unit, ranges).Replace("<Element>", $"<Element {XmlNs}>"));

        internal static ElementGroup[] Elements(params (string Symbol, decimal Value)[] elements)
            => new[] { new ElementGroup(elements.Select(e => (IElementType)Element(e.Symbol, e.Value)).ToArray()) };

        internal static LoadMechanism Mechanism(string name, params (string Symbol, decimal Value)[] elements)
            => new LoadMechanism(name, Elements(elements));

        /// <summary>The element values as SingleAxisCalculation and CalculationSource pass them to the calculators.</summary>
        internal static HistoricalArray Values(LoadMechanism mechanism)
            => new HistoricalArray(mechanism.Select(e => e.ToCalcValue()));

        /// <summary>
        /// The motion as CalculationSource cuts it into segments: per speed segment its time and
        /// start and end speed (speeds[i] to speeds[i + 1]), the load and thrust, and the crank
        /// angle and position at its start.
        /// </summary>
        internal static Segments Motion(decimal[] times, decimal[] speeds, decimal load = 0m, decimal thrust = 0m, decimal[] positions = null, decimal[] crankAngles = null)
        {
            var n = times.Length;
            return new Segments(
                Enumerable.Range(0, n).ToArray(),
                speeds.Take(n).ToArray(),
                speeds.Skip(1).ToArray(),
                Enumerable.Repeat(load, n).ToArray(),
                Enumerable.Repeat(thrust, n).ToArray(),
                crankAngles ?? new decimal[n],
                new decimal[n],
                times,
                positions ?? new decimal[n],
                times.Sum());
        }

        internal static Transmissions Stages(params decimal[] ratios)
            => new Transmissions(ratios, ratios.Select(r => 0m), ratios.Select(r => 1m), ratios.Select(r => 0m));
    }
}
