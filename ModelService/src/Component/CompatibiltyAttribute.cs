using System;

namespace ModelService.Component
{
    /// <summary>
    /// 列挙値が使えるようになったアプリケーションのバージョン
    /// Data that uses the value needs at least this version to be opened.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class CompatibiltyAttribute : Attribute
    {
        public CompatibiltyAttribute(string version)
        {
            Version = new AppVersion(version);
        }

        public AppVersion Version { get; }
    }
}
