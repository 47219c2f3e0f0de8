/*
 * Immutable pair of an information key and its message, which ImportErrorInfos stores one per key.
 */
namespace ModelService.Component.Motion.Import
{
    public class ImportInformation
    {
        public ImportInformation(ImportPointInfo key, string msg)
        {
            Key = key;
            Message = msg;
        }

        public ImportPointInfo Key { get; }

        public string Message { get; }
    }
}
