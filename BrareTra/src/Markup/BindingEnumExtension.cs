/*
 * Provides the EnumStyle list of an enum as a selector's items source. The enum type is given
 * directly or by name; a name that Type.GetType cannot find is resolved later through the XAML
 * type resolver, so XAML prefixes work. The list is built once and reused. Inside a template the
 * extension returns itself, deferring evaluation to each real target. On a real target it expects
 * a Selector and sets the value and display paths only when SelectedValuePath is still empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using BrareTraService.Enums;

namespace BrareTra.Markup
{
    [MarkupExtensionReturnType(typeof(IEnumerable<EnumStyle>))]
    public class BindingEnumExtension : MarkupExtension
    {
        private readonly string enumTypeName;
        private Type enumType;
        private IEnumerable<EnumStyle> enumList;

        public bool IsRaw { get; set; } = false;

        public BindingEnumExtension(string enumTypeName)
        {
            this.enumType = Type.GetType(enumTypeName);
            this.enumTypeName = enumTypeName;
        }

        public BindingEnumExtension(Type enumType)
        {
            this.enumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (this.enumType == null)
            {
                var xamlTypeResolver = serviceProvider.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
                this.enumType = xamlTypeResolver.Resolve(this.enumTypeName);
            }

            if (this.enumList == null)
            {
                this.enumList = EnumStyle.CreateEnumList(this.enumType);
            }

            var typeObj = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            // SharedDp appears as the target inside templates; returning the extension defers
            // evaluation until a real element exists.
            if (typeObj.TargetObject.GetType().FullName == "System.Windows.SharedDp")
            {
                return this;
            }

            var target = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
            var selector = target.TargetObject as Selector;
            if (string.IsNullOrEmpty(selector.SelectedValuePath))
            {
                selector.SelectedValuePath = "Enum";
                if (this.IsRaw)
                {
                    selector.DisplayMemberPath = "Name";
                }
            }

            return this.enumList;
        }
    }
}
