
/*
 * Read-only drive data for the catalog window: series name, drive name, output and rated current.
 */
namespace ModelService.Component.MModel
{
    /// <summary>
    /// IDriveInfo はカタログウィンドウに表示するドライバー情報のインターフェース
    /// ※カタログウィンドウでドライバー情報を利用するために定義
    /// </summary>
    public interface IDriveInfo
    {
        string SeriesName { get; }
        string Name { get; }
        decimal Output { get; }
        decimal RatedCurrent { get; }
    }
}
