// Stand-in for MvvmCross.Commands.IMvxCommand<T> (MvvmCross core).
namespace MvvmCross.Commands
{
    /// <summary>
    /// A command with a typed parameter.
    /// </summary>
    public interface IMvxCommand<T> : IMvxCommand
    {
        /// <summary>Runs the command with the parameter, when it can execute.</summary>
        void Execute(T parameter);

        /// <summary>Whether the command can run with the parameter.</summary>
        bool CanExecute(T parameter);
    }
}
