/*
 * Immutable name and value pair. InputSupportManager's constructor uses it to preset the element
 * whose caption matches Name.
 */
namespace ModelService.Component.InputSupport {


    public class InitialInertiaData {

        public InitialInertiaData(string name, StandardValue value) {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public StandardValue Value { get; }
    }
}
