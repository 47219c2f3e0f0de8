/*
 * Serializable catalogue records for common converters and simple converters, each paired with a
 * series type. Each series wraps a private product list and implements IEnumerable over it, so
 * callers and the PeripheralHelper duplicate checks enumerate a series directly as its products.
 * SimpleConverterInfo derives its capacitor charging value only when it is deserialized. It also
 * finds its boost flag by searching the global simple converter collection for the series that
 * holds it.
 */
using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Math;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel {
    [DataContract(Namespace = "")]
    public class CommonConverterInfo : IRegenerativeOptionInfo {
        /// <summary>
        /// The continuousRating and maximumRating arguments become AllowableContinuousPower and
        /// MaxPower.
        /// </summary>
        public CommonConverterInfo(string name, decimal ratedOutput, decimal permissibleDriveUnitCapacity, decimal continuousRating, decimal maximumRating, IEnumerable<PermissibleDriveUnitWidth> permissibleDriveUnitWidth, decimal maximumRatingMargin, decimal permissibleDriveCapacity, int permissibleDrives) {
            Name = name;
            RatedOutput = ratedOutput;
            PermissibleDriveUnitCapacity = permissibleDriveUnitCapacity;
            AllowableContinuousPower = continuousRating;
            MaxPower = maximumRating;
            PermissibleDriveUnitWidth = permissibleDriveUnitWidth;
            MaximumRatingMargin = maximumRatingMargin;
            PermissibleDriveCapacity = permissibleDriveCapacity;
            PermissibleDrives = permissibleDrives;
        }

        /// <summary>
        /// Shared placeholder with every number at zero and no drive unit widths. Because it is a
        /// single static instance, it can be recognised by reference.
        /// </summary>
        public static readonly CommonConverterInfo Unknown = new CommonConverterInfo("Unknown", 0, 0, 0, 0, Enumerable.Empty<PermissibleDriveUnitWidth>(), 0, 0, 0);

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        [DataMember(Order = 2)]
        public decimal RatedOutput { get; private set; }

        [DataMember(Order = 3)]
        public decimal PermissibleDriveUnitCapacity { get; private set; }

        [DataMember(Order = 4)]
        public decimal AllowableContinuousPower { get; private set; }

        [DataMember(Order = 5)]
        public decimal MaxPower { get; private set; }

        [DataMember(Order = 6)]
        public IEnumerable<PermissibleDriveUnitWidth> PermissibleDriveUnitWidth { get; private set; }

        [DataMember(Order = 7)]
        public decimal MaximumRatingMargin { get; private set; }

        [DataMember(Order = 8)]
        public decimal PermissibleDriveCapacity { get; private set; }

        [DataMember(Order = 9)]
        public int PermissibleDrives { get; private set; }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
        }
    }

    /// <summary>
    /// Name and Volt identify the series, and the products are reachable only by enumerating it.
    /// IsCustomDataSheet defaults to false when omitted.
    /// </summary>
    [DataContract(Namespace = "")]
    public class CommonConverterSeries : IEnumerable<CommonConverterInfo> {
        public CommonConverterSeries(string name, int volt, IEnumerable<CommonConverterInfo> products, bool isCustomDataSheet = false) {
            Name = name;
            Volt = volt;
            Products = products;
            IsCustomDataSheet = isCustomDataSheet;
        }

        /// <summary>
        /// Unlike CommonConverterInfo.Unknown, this builds a new instance on every read. Two reads
        /// are never the same reference, so a reference comparison against Empty never matches.
        /// </summary>
        public static CommonConverterSeries Empty => new CommonConverterSeries(string.Empty, 0, Enumerable.Empty<CommonConverterInfo>());

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        [DataMember(Order = 2)]
        public int Volt { get; private set; }

        /// <summary>
        /// The list is private yet still serialized as a DataMember. GetEnumerator hands out its
        /// enumerator, so enumeration fails if it is null.
        /// </summary>
        [DataMember(Order = 3)]
        private IEnumerable<CommonConverterInfo> Products { get; set; }

        [DataMember(Order = 4)]
        public bool IsCustomDataSheet { get; private set; }

        public IEnumerator<CommonConverterInfo> GetEnumerator() => Products.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
        }
    }

    [DataContract(Namespace = "")]
    public class SimpleConverterInfo {
        /// <summary>
        /// The connectableUnitCount and allowableTotalCapacity arguments become PermissibleDrives
        /// and PermissibleDriveCapacity.
        /// </summary>
        public SimpleConverterInfo(string name, int connectableUnitCount, decimal allowableTotalCapacity, decimal averageMargin, decimal peakMargin, decimal capacitorCharging, decimal cpacitorCpacity, decimal regenerativeTransistorOnVoltage, decimal regenerativeTransistorOffVoltage, decimal referenceBusVoltage) {
            Name = name;
            PermissibleDrives = connectableUnitCount;
            PermissibleDriveCapacity = allowableTotalCapacity;
            AverageRegenerativeMargin = averageMargin;
            PeakRegenerativeMargin = peakMargin;
            CapacitorCharging = capacitorCharging;
            CpacitorCpacity = cpacitorCpacity;
            RegenerativeTransistorOnVoltage = regenerativeTransistorOnVoltage;
            RegenerativeTransistorOffVoltage = regenerativeTransistorOffVoltage;
            ReferenceBusVoltage = referenceBusVoltage;
        }

        public static readonly SimpleConverterInfo Unknown = new SimpleConverterInfo("Unknown", 0, 0, 0, 0, 0, 0, 0, 0, 0);

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        [DataMember(Order = 2)]
        public int PermissibleDrives { get; private set; }

        [DataMember(Order = 3)]
        public decimal PermissibleDriveCapacity { get; private set; }

        [DataMember(Order = 4)]
        public decimal AverageRegenerativeMargin { get; private set; }

        [DataMember(Order = 5)]
        public decimal PeakRegenerativeMargin { get; private set; }

        [DataMember(Order = 6)]
        public decimal CapacitorCharging { get; private set;}

        /// <summary>
        /// This is not a DataMember and is set only in OnDeserialized. It stays 0 for instances
        /// built by the constructor, including Unknown, and for capacitor capacities of 0 or below.
        /// </summary>
        public decimal CalculatedCapacitorCharging { get; private set;}

        [DataMember(Order = 7)]
        private decimal CpacitorCpacity { get; set;}

        [DataMember(Order = 8)]
        private decimal RegenerativeTransistorOnVoltage { get; set;}

        [DataMember(Order = 9)]
        private decimal RegenerativeTransistorOffVoltage { get; set;}

        [DataMember(Order = 10)]
        private decimal ReferenceBusVoltage { get; set;}

        /// <summary>
        /// Finds the first series in the application collection that contains this exact instance;
        /// no Equals override is defined here, so Contains matches by reference. First throws
        /// InvalidOperationException when no series holds the instance, for example for Unknown.
        /// </summary>
        public bool IsBoostTypeSimpleConverter => ApplicationInfo.SimpleConverterCollection.First(series => series.Contains(this)).IsBoostTypeSimpleConverter; 

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context) {
            // ReSharper disable CompareOfFloatsByEqualityOperator
            if (CpacitorCpacity > 0) {
                // Half the capacity times the squared midpoint of the transistor on and off
                // voltages, minus half the capacity times the squared reference bus voltage.
                // Example: capacity 0.01, on 400 and off 380 give a midpoint of 390, so 0.005 ×
                // 152100 = 760.5. With bus 300, 0.005 × 90000 = 450 is subtracted, leaving 310.5.
                CalculatedCapacitorCharging =
                    0.5m * CpacitorCpacity * MathEx.Pow((RegenerativeTransistorOnVoltage + RegenerativeTransistorOffVoltage) / 2, 2)
                    - 0.5m * CpacitorCpacity * MathEx.Pow(ReferenceBusVoltage, 2);
            }
            // ReSharper restore CompareOfFloatsByEqualityOperator
        }
    }

    /// <summary>
    /// Built like CommonConverterSeries, with an added boost flag.
    /// SimpleConverterInfo.IsBoostTypeSimpleConverter reads that flag from the series that owns the
    /// product.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SimpleConverterSeries : IEnumerable<SimpleConverterInfo> {
        public SimpleConverterSeries(string name, int volt, bool isBoostTypeSimpleConverter, IEnumerable<SimpleConverterInfo> products, bool isCustomDataSheet = false) {
            Name = name;
            Volt = volt;
            IsBoostTypeSimpleConverter = isBoostTypeSimpleConverter;
            Products = products;
            IsCustomDataSheet = isCustomDataSheet;
        }

        [DataMember(Order = 1)]
        public string Name { get; private set; }

        [DataMember(Order = 2)]
        public int Volt { get; private set; }

        [DataMember(Order = 3)]
        public bool IsBoostTypeSimpleConverter { get; private set; }

        [DataMember(Order = 4)]
        private IEnumerable<SimpleConverterInfo> Products { get; set; }

        [DataMember(Order = 5)]
        public bool IsCustomDataSheet { get; private set; }

        public IEnumerator<SimpleConverterInfo> GetEnumerator() => Products.GetEnumerator();

        /// <summary>
        /// The non-generic path enumerates Products directly and yields the same items as the
        /// generic GetEnumerator.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Products.GetEnumerator();
    }
}
