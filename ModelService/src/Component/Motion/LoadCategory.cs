/*
 * Groups a section's mass and thrust load settings under one caption. Initialize binds both
 * sub-categories to their mechanism elements and the section time. It routes any change in either
 * sub-category to the LoadChanged event, with this category as the argument. UnregisterEvent
 * undoes the per-data registrations, and the remaining helpers report whether any load is set,
 * count load points and compare unit types or serialized data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Mechanism;
using System.Runtime.Serialization;
using SyneRia.CustomAttribute;
using System.ComponentModel;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class LoadCategory : SectionCategory
    {
        public LoadCategory(string loadCaption, LoadSubCategory mass, LoadSubCategory thrust)
        {
            Caption = loadCaption;

            Mass = mass;
            Thrust = thrust;
        }

        /// <summary>
        /// Kept out of serialization, so after deserialization it has no subscribers until a
        /// handler is attached again.
        /// </summary>
        [field: NonSerialized()]
        public event Action<LoadCategory> LoadChanged;

        [DataMember(Order = 1, Name = "Mass"), MotionItemProperty(MotionItemSubType.Mass), CollectionTargetPropertyAttribute]
        public LoadSubCategory Mass { get; private set; }

        [DataMember(Order = 2, Name = "Thrust"), MotionItemProperty(MotionItemSubType.Thrust), CollectionTargetPropertyAttribute]
        public LoadSubCategory Thrust { get; private set; }

        public bool HasLoadData
        {
            // True when at least one of mass and thrust has an input type other than None.
            get => Mass.HasLoadData || Thrust.HasLoadData;
        }

        /// <summary>
        /// Mass uses the MassOfLoad specification and thrust the Thrustload one. Passing an empty
        /// Option for either sets that sub-category to the None input type.
        /// </summary>
        public void Initialize(SyneRia.Core.Option<Element> mass, SyneRia.Core.Option<Element> thrust, Func<StandardValue> sectionTime, MechanismType mechanismType)
        {
            Mass.Initialize(SpecificationType.MassOfLoad, sectionTime, mass, s => { LoadChanged?.Invoke(this); }, mechanismType);
            Thrust.Initialize(SpecificationType.Thrustload, sectionTime, thrust, s => { LoadChanged?.Invoke(this); }, mechanismType);
        }

        public void UnregisterEvent()
        {
            Thrust.UnregisterEvent();
            Mass.UnregisterEvent();
        }

        public void UpdateTotalMass(object sender, PropertyChangedEventArgs e)
        {
            Mass.UpdateTotal(sender, e);
        }

        public void UpdateTotalThrust(object sender, PropertyChangedEventArgs e)
        {
            Thrust.UpdateTotal(sender, e);
        }

        public int GetPointCount()
        {
            // Only point-based current data adds to the count; constant or absent loads count as
            // zero, so 3 mass points and a constant thrust give 3.
            var result = new List<ILoadData> { Mass.Current, Thrust.Current };
            var count = 0;
            foreach (var ld in result)
            {
                if (ld is LoadPointData)
                {
                    count += ((LoadPointData)ld).Count();
                }
            }
            return count;
        }

        public bool EqualUnitType(LoadCategory other)
        {
            // Compares the units of the currently selected data only; data stored under unselected
            // input types is ignored.
            return other.Mass.Current.UnitType == Mass.Current.UnitType && other.Thrust.Current.UnitType == Thrust.Current.UnitType;
        }

        public override bool EqualSerializeData(object value)
        {
            var other = value as LoadCategory;
            if (other == null)
            {
                return false;
            }

            return base.EqualSerializeData(value) && other.Mass.EqualSerializeData(Mass) && other.Thrust.EqualSerializeData(Thrust);
        }
    }
}
