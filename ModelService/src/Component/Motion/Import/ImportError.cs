/*
 * Immutable pair of an error key and its message, which ImportErrorInfos stores one per key.
 */
namespace ModelService.Component.Motion.Import
{
    public class ImportError
    {
        public ImportError(ImportPointError key, string msg)
        {
            Key = key;
            Message = msg;
        }

        public ImportPointError Key { get; }

        public string Message { get; }
    }
}
