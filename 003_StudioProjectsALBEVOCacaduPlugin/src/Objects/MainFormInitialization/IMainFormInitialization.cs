/*
 * Two main-form hooks, each given the IHost and the form's menu strips through a parameter object.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization
{
    public interface IMainFormInitialization
    {
        void MainFormLoading(MainFormLoadingParam param);

        void MainFormLoaded(MainFormLoadedParam param);
    }
}
