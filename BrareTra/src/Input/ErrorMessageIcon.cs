/*
 * Supplies icon resource keys; Warning gives its own name, "Warning".
 */
namespace BrareTra.Input
{
    public static class ErrorMessageIcon
    {
        public static string Warning => nameof(Warning);
    }
}
