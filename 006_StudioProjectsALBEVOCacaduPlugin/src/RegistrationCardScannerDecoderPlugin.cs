/*
 * Plugs the registration card scanner into the host plugin framework: one
 * RegistrationCardScannerDecoderMainFormInit is created with each plugin object, and the
 * MainFormInitialization override returns that same instance on every read.
 */
using Studio.Projects.ALBEVO.Cacadu.Plugin;
using Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization;

namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Library
{
    public class RegistrationCardScannerDecoderPlugin : PluginBase
    {

        #region Constructors

        public RegistrationCardScannerDecoderPlugin()
        {
        }

        #endregion




        #region Properties

        RegistrationCardScannerDecoderMainFormInit __MainFormInitialization = new RegistrationCardScannerDecoderMainFormInit();
        public override IMainFormInitialization MainFormInitialization
        {
            get { return this.__MainFormInitialization; }
        }

        #endregion
    }

}
