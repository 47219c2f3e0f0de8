namespace Tests.Jobs.Output
{
    using System;
    using System.IO;
    using System.Linq;

    using global::BrareTra.Resource;

    /// <summary>
    /// The language tables, read as App.InitializeMultiLanguageManager reads them.
    /// </summary>
    internal static class Languages
    {
        /// <summary>
        /// Reads the tables of the program's folder and any more given; a fault in a table fails
        /// the test.
        /// </summary>
        internal static void Initialize(params string[] moreTables)
        {
            var tables = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Language"), "*.csv");
            MultiLanguageManager.Init(tables.Concat(moreTables), (message, ex) => throw new InvalidOperationException(message, ex));
        }
    }
}
