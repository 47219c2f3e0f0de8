/*
 * Element kinds, each tagged with a short symbol by the Symbol attribute.
 */
using GalaSoft.MvvmLight;
using SyneRia;

namespace ModelService.Component
{
    public enum ElementTypes
    {
        [Symbol("PB")] BallScrewPitch,
        [Symbol("R")] ExternalGearRatio,
    }
}
