/*
 * Merges several styles, named by space-separated resource keys, into one new Style. Keys are
 * looked up in order as static resources, and "." stands for the implicit style of the target
 * type. Each style is merged after its BasedOn chain, so for "A B" the setters and triggers come
 * from A's base, then A, then B's base, then B. Resources with the same key take the later value.
 */
namespace BrareTra.Markup
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Markup;

    [MarkupExtensionReturnType(typeof(Style))]
    public class MultiStyleExtension : MarkupExtension
    {
        private readonly string[] resourceKeys;

        public MultiStyleExtension(string inputResourceKeys)
        {
            this.resourceKeys = inputResourceKeys.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public Type TargetType { get; set; }

        [SuppressMessage("Design", "CA1062:パブリック メソッドの引数を検証します", Justification = "<保留中>")]
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var resultStyle = new Style();
            // TargetType is the explicit one, else the target style's TargetType or the target
            // element's type, else the default a new Style has.
            resultStyle.TargetType = this.TargetType ?? GetControlType(serviceProvider) ?? resultStyle.TargetType;
            foreach (string resourceKey in this.resourceKeys)
            {
                object key = resourceKey;
                if (resourceKey == ".")
                {
                    if (this.TargetType == null)
                    {
                        var valueTarget = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
                        key = valueTarget.TargetObject.GetType();
                    }
                    else
                    {
                        key = this.TargetType;
                    }
                }

                var res = new StaticResourceExtension(key).ProvideValue(serviceProvider) as Style;
                if (res == null)
                {
                    // A key whose resource is not a Style makes the whole extension fail with an
                    // exception naming that key.
                    throw new InvalidOperationException("Could not find style with resource key " + resourceKey + ".");
                }

                Merge(resultStyle, res);
            }

            return resultStyle;
        }

        private static Type GetControlType(IServiceProvider serviceProvider)
        {
            var target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            if (target.TargetObject is Style targetStyle)
            {
                return targetStyle.TargetType;
            }

            if (target.TargetObject is FrameworkElement || target.TargetObject is FrameworkContentElement)
            {
                return target.TargetObject.GetType();
            }

            return null;
        }

        private static void Merge(Style style1, Style style2)
        {
            // The merged TargetType narrows to the more derived type: FrameworkElement merged with
            // a Button style becomes Button, while an unrelated or more general type leaves it
            // unchanged.
            if (style1.TargetType.IsAssignableFrom(style2.TargetType))
            {
                style1.TargetType = style2.TargetType;
            }

            if (style2.BasedOn != null)
            {
                Merge(style1, style2.BasedOn);
            }

            foreach (var setter in style2.Setters)
            {
                style1.Setters.Add(setter);
            }

            foreach (var trigger in style2.Triggers)
            {
                style1.Triggers.Add(trigger);
            }

            foreach (var key in style2.Resources.Keys)
            {
                style1.Resources[key] = style2.Resources[key];
            }
        }
    }
}
