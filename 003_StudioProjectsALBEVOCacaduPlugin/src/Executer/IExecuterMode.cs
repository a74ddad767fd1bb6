/*
 * Contract that PluginManager activates from plugin assemblies: descriptive strings, a minimum
 * extra-argument count, and Run taking the arguments.
 */
namespace Studio.Projects.ALBEVO.Cacadu.Plugin.Executer
{
    public interface IExecuterMode
    {
        uint MinimalAdditionalArgsCount { get; }

        string Description { get; }

        string ModeParameters { get; }

        string ModeParametersExample { get; }

        void Run(string[] args);

    }

}
