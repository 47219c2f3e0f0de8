/*
 * Gives the catalog window one motor list table, one reducer table per reducer kind, and the notes
 * shown with the motor table.
 */
using System.Collections.Generic;
using System.Data;

namespace ModelService.Component.Catalog
{
    /// <summary>
    /// カタログウィンドウに表示するカタログ（モータ・減速機一覧と注釈）のインターフェース
    /// </summary>
    public interface ICatalog
    {
        /// <summary>
        /// モータ一覧
        /// </summary>
        DataTable MotorCatalogTable { get; }

        /// <summary>
        /// Each reducer table goes with the Has flag of the same kind further down.
        /// </summary>
        DataTable G1ReducerCatalogTable { get; }

        DataTable G5ReducerCatalogTable { get; }

        DataTable G7ReducerCatalogTable { get; }

        DataTable G0ReducerCatalogTable { get; }

        DataTable GeardMotorReducerCatalogTable { get; }

        /// <summary>
        /// モータカタログの注釈
        /// </summary>
        IEnumerable<string> MotorCatalogAnnotations { get; }

        /// <summary>
        /// Tells whether the reducer table of this kind has anything to list.
        /// </summary>
        bool HasG1Reducer { get; }

        bool HasG5Reducer { get; }

        bool HasG7Reducer { get; }

        bool HasG0Reducer { get; }

        bool HasGeardMotorReducer { get; }
    }
}
