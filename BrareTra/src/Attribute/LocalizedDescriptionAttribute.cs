/*
 * Supplies a description attribute whose text is looked up from the resources of the given type by
 * the stored key each time it is read. When the lookup gives null, empty or whitespace, it falls
 * back to the key itself, or to an empty string if the key is null.
 */
using System;
using System.Resources;
using System.ComponentModel;

namespace BrareTra.Attribute
{
    /// <summary>
    /// 资源的编号
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// 资源管理器
        /// </summary>
        private ResourceManager resourceManager;
        /// <summary>
        /// 资源Key
        /// </summary>
        private string resourceKey;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="resourceKey"></param>
        /// <param name="resourceType"></param>
        public LocalizedDescriptionAttribute(string resourceKey, System.Type resourceType)
        {
            // Built once per attribute instance, but the string lookup happens anew on every
            // Description read.
            resourceManager = new ResourceManager(resourceType);
            this.resourceKey = resourceKey;
        }
        /// <summary>
        /// 描述
        /// </summary>
        public override string Description
        {
            get
            {
                var value = resourceManager.GetString(resourceKey);
                return string.IsNullOrWhiteSpace(value) ? (resourceKey ?? "") : value;
            }
        }
    }
}
