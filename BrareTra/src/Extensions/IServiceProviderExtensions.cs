/*
 * Resolves a XAML type name through the IXamlTypeResolver the given service provider offers, such
 * as the provider passed to a markup extension's ProvideValue.
 */
namespace BrareTra.Extensions
{
    using System;
    using System.Windows.Markup;

    /// <summary>
    /// <see cref="IServiceProvider"/>に対して拡張を行うクラスです。
    /// </summary>
    public static class IServiceProviderExtensions
    {
        /// <summary>
        /// 指定した名前から型を参照します。
        /// </summary>
        /// <param name="serviceProvider"><see cref="IServiceProvider"/>。</param>
        /// <param name="name">名前。</param>
        /// <returns>参照した型。</returns>
        public static Type GetType(this IServiceProvider serviceProvider, string name)
        {
            // The provider must offer an IXamlTypeResolver; the as-cast gives null otherwise.
            var resolver = serviceProvider.GetService(typeof(IXamlTypeResolver)) as IXamlTypeResolver;
            // Prefixed names such as local:Widget are mapped using the XAML namespace declarations
            // in scope where the provider came from.
            return resolver.Resolve(name);
        }
    }
}
