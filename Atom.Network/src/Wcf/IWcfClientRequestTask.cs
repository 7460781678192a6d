using System;
using System.Collections.Generic;

namespace Atom.Network.Wcf
{

    /// <summary>
    /// Interface de tâche
    /// </summary>
    public interface IWcfClientRequestTask
    {
        /// <summary>
        /// Evenement de fin de traitement de la tâche.
        /// </summary>
        event TaskFinishedEventHandler      TaskFinished;

        /// <summary>
        /// Tâches en attentes de réalisations.
        /// </summary>
        List<IWcfClientRequestTask>         SubTasks                            { get; }

        /// <summary>
        /// Indique si la tâche doit passé par la liste d'attente.
        /// </summary>
        Boolean                             IsDelayedTask                       { get; }

        /// <summary>
        /// Niveau de priorité de la tâche en attente.
        /// </summary>
        Int32                               DelayedTaskPriority                 { get; }

        /// <summary>
        /// Tâches lancées en passant par la file d'attente se voit être regroupé en une seule pour
        /// diminuer le nombre d'appel au serveur.
        /// </summary>
        Boolean                             DelayedTaskWithArgumentsAggregation { get; set; }

        /// <summary>
        /// Ajoute une information dans les logs uniquement si il y a un résultat.
        /// </summary>
        Boolean                             LogTaskInfoOnlyIfHasResult          { get; set; }
        
        /// <summary>
        /// Execute la tâche de manière asynchrone.
        /// </summary>
        /// <param name="threadContext">Contexte du thread utilisé.</param>
        void ExecuteAsync(Object threadContext = null);

        /// <summary>
        /// Execute la tâche de manière synchrone.
        /// </summary>
        /// <param name="threadContext">Contexte du thread utilisé.</param>
        IWcfMessage Execute(Object threadContext = null);

        /// <summary>
        /// Logger le message de la tâche.
        /// </summary>
        /// <param name="clientInfo">Client.</param>
        void LogMessage(WcfClientInfo clientInfo);

        /// <summary>
        /// Logger un info.
        /// </summary>
        /// <param name="txt">Texte.</param>
        void LogInfo(String txt);

        /// <summary>
        /// Savoir si deux tâches veulent effectuer la même action en utilisant les mêmes arguments.
        /// </summary>
        /// <param name="task">Autre tâche.</param>
        Boolean IsSameTaskArguments(IWcfClientRequestTask task);

        /// <summary>
        /// Agréger toutes les arguments de même type en un seul argument pluriel.
        /// </summary>
        /// <param name="tasks">Tâches dont les arguments sont à aggréger.</param>
        Boolean AggregateArguments(List<IWcfClientRequestTask> tasks);

        /// <summary>
        /// Réinitialiser les éléments du message de la tâche
        /// </summary>
        void ResetMessageResult();
    }
}
