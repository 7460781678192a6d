namespace Atom.Network.Wcf
{
    /// <summary>
    /// Interface de tâche Wcf.
    /// </summary>
    public interface IWcfServerResultTask
    {
        /// <summary>
        /// Exécuter la tâche.
        /// </summary>
        void ExecuteTask();

        /// <summary>
        /// Finaliser la tâche.
        /// </summary>
        void FinalizeTask();
    }
}
