/*
 * Serializable welcome display flag defaulting to true, plus a static holder for one shared
 * instance.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.Welcome
{
    [DataContract(Namespace = "")]
    public class WelcomeSetting
    {
        [DataMember(Order = 0)]
        public bool ShouldDisplay { get; set; } = true;
    }

    public static class WelcomeUtility
    {
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        public static WelcomeSetting WelcomeSetting { get; set; }
    }
}
