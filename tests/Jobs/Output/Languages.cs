namespace Tests.Jobs.Output
{
    using System;
    using System.IO;

    using global::BrareTra.Resource;

    /// <summary>
    /// The language tables, read as App.InitializeMultiLanguageManager reads them.
    /// </summary>
    internal static class Languages
    {
        /// <summary>
        /// Reads the tables of the program's folder; a fault in a table fails the test.
        /// </summary>
        internal static void Initialize()
        {
            var tables = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "System", "Language"), "*.csv");
            MultiLanguageManager.Init(tables, (message, ex) => throw new InvalidOperationException(message, ex));
        }
    }
}
