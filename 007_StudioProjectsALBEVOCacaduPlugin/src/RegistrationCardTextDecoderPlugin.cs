using Studio.Projects.ALBEVO.Cacadu.Plugin.Library;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    /// <summary>
    /// Plugin entry point; its only override hands the host the object that extends the main form.
    /// </summary>
    public class RegistrationCardTextDecoderPlugin : PluginBase
    {
        /// <summary>
        /// Zwraca obiekt do obsługi akcji w formatce startowej dekodera DR
        /// </summary>
        public override Objects.MainFormInitialization.IMainFormInitialization MainFormInitialization
        {
            get
            {
                return __MainFormInitialization;
            }
        }
        /// <summary>
        /// One instance per plugin, so the getter always returns the same menu and worker state.
        /// </summary>
        private RegistrationCardTextDecoderMainFormInit __MainFormInitialization = new RegistrationCardTextDecoderMainFormInit();

    }
}
