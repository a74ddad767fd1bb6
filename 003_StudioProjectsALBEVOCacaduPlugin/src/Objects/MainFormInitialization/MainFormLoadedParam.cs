/*
 * Has the same three properties as the loading parameter, with no additions.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Objects.MainFormInitialization
{
    public class MainFormLoadedParam : MainFormLoadingParam
    {
    }
}
