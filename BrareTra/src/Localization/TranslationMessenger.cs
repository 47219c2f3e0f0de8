/*
 * Connects each TranslationData to a shared per-type messenger; Switch broadcasts once, so every
 * registered instance re-reads its translation.
 */
namespace BrareTra.Localization
{
    using BrareTra.MMvvmLight;

    public static class TranslationMessenger
    {
        internal static void Register(TranslationData recipient)
        {
            AloneMessenger<TranslationData>.Register(recipient, recipient.Notify);
        }

        public static void Switch()
        {
            AloneMessenger<TranslationData>.Send();
        }
    }

}
