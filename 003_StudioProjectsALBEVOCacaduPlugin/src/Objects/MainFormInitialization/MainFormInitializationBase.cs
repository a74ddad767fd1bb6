/*
 * Base implementation in which both main-form hooks throw NotImplementedException, so a subclass
 * must override each hook that the host invokes.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization
{
    public class MainFormInitializationBase : IMainFormInitialization
    {
        #region IMainFormInitialization Members

        public virtual void MainFormLoading(MainFormLoadingParam param)
        {
            throw new System.NotImplementedException();
        }

        public virtual void MainFormLoaded(MainFormLoadedParam param)
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
