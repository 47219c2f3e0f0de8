/*
 * Gives an element collection a group name and a selected element, and binds it through
 * Initialize.
 */
using SyneRia;

namespace ModelService.Component
{
    public interface IElementCollectionBehavior : ISerializeDataEquatable
    {
        string GroupName { get; set; }

        Element Selected { get; set; }

        void Initialize(ElementCollection parent);
    }
}
