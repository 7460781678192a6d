/*
 * Batches delayed request tasks and runs them on the local server on a timer. AddDelayedTask
 * queues a task under a lock and starts the repeating timer on first use. It drops a task whose
 * arguments match a queued one, or lets same-type tasks aggregate their arguments when that is
 * switched on. Each tick snapshots and clears the queue, then hands the tasks, ordered by
 * priority, to the server's ExecuteSubTaskAsync under a fixed server identity. The timer is paused
 * during that call. Dispose drops pending tasks and the server reference, after which ticks do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Atom.Core;
using Atom.Network;
using NLog;
using Timer = System.Timers.Timer;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Aggregateur de tâches d'un client Wcf.
    /// </summary>
    public class WcfTaskAggregator : IDisposable
    {
        /// <summary>
        /// Intervalle du timer.
        /// </summary>
        private Int32 _timerInterval;

        /// <summary>
        /// Timer de traitement des tâches en attente.
        /// </summary>
        private Timer _executeDelayedTaskTimer;

        /// <summary>
        /// Client du serveur.
        /// </summary>
        private WcfClientInfo<IObjWcfClient>    _serverClientInfo;

        /// <summary>
        /// Serveur local.
        /// </summary>
        private IWcfServer                      _server;

        /// <summary>
        /// Objet de verrou.
        /// </summary>
        private Object                          _syncLock                   = new Object();

        /// <summary>
        /// Tâches à exécuter en différé.
        /// </summary>
        private List<IWcfClientRequestTask>     _delayedTasks               = new List<IWcfClientRequestTask>();

        private Logger                          _logger                     = LogManager.CreateNullLogger();

        /// <summary>
        /// Constructeur par défaut de classe.
        /// </summary>
        /// <param name="serverInstance">Serveur local.</param>
        public WcfTaskAggregator(IWcfServer serverInstance, Int32 timerInterval)
        {
            // timerInterval is the batching period in milliseconds, used when the timer is first
            // created.
            this._logger = LogManager.GetCurrentClassLogger();
            this._server = serverInstance;
            this._timerInterval = timerInterval;

            // Identity under which every batch runs on the server: an empty client id, fixed type,
            // login and version, and the local machine name. It is built once and reused for every
            // batch.
            ClientCredentials cred = new ClientCredentials()
            {
                IdClient = Guid.Empty,
                TypeClient = "Server",
                UserLogin = "TeamdbServer",
                VersionClient = "Last"
            };
            _serverClientInfo = new WcfClientInfo<IObjWcfClient>(cred, cred.VersionClient, cred.IdClient, cred.TypeClient, cred.UserLogin, DateTime.Now, cred.UserLogin, System.Environment.MachineName, null);
        }

        /// <summary>
        /// Ajouter une tâche à exécuter.
        /// </summary>
        /// <param name="task">Tâchee à exécuter.</param>
        public void AddDelayedTask(IWcfClientRequestTask task)
        {
            if (task == null)
            {
                return;
            }

            try
            {
                // The lock covers the queue and the lazy timer creation, since the Elapsed handler
                // reads the queue on a thread-pool thread.
                lock (_syncLock)
                {
                    if (_delayedTasks != null)
                    {
                        // Si tâche nécessite une agrégation pour former une tâche avec des arguments plurialiste.
                        if (task.DelayedTaskWithArgumentsAggregation)
                        {
                            // Candidates are queued tasks of exactly the same runtime type with
                            // aggregation also on. If there are none, the task is queued as is.
                            // Otherwise it is queued only when its AggregateArguments returns
                            // false.
                            List<IWcfClientRequestTask> taskOfSameType = _delayedTasks.Where(t => t.GetType() == task.GetType() && t.DelayedTaskWithArgumentsAggregation).ToList();

                            // Si il n'y a pas de tâche du même type
                            if (taskOfSameType.IsNullOrEmpty())
                            {
                                _delayedTasks.Add(task);
                            }
                            else
                            {
                                // Si l'agrégation n'a pas abouti on ajoute la tâche à la liste.
                                if (!task.AggregateArguments(taskOfSameType))
                                {
                                    _delayedTasks.Add(task);
                                }
                            }
                        }
                        else
                        {
                            // Si des tâches de le liste concernent la même, on ne rajoute pas la tâche.
                            foreach (IWcfClientRequestTask archived in _delayedTasks.Where(t => t.GetType() == task.GetType()))
                            {
                                // A non-aggregating task is dropped when any queued task of the
                                // same runtime type, aggregating or not, reports the same
                                // arguments. Two equal tasks within one interval therefore leave
                                // one queued.
                                if (archived.IsSameTaskArguments(task))
                                {
                                    return;
                                }
                            }

                            _delayedTasks.Add(task);
                        }

                        // Created on the first queued task. AutoReset keeps its default of true,
                        // so it fires every interval even when the queue is empty.
                        if (_executeDelayedTaskTimer == null)
                        {
                            // A zero or negative interval makes the constructor throw. The catch
                            // logs it, the task stays queued without a timer, and the next
                            // AddDelayedTask retries the creation.
                            _executeDelayedTaskTimer = new Timer(_timerInterval);
                            _executeDelayedTaskTimer.Elapsed += ExecuteDelayedTaskTimer_Elapsed;
                            _executeDelayedTaskTimer.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this._logger.Warn("AddDelayedTask error : " + ex.Message);
            }
        }

        /// <summary>
        /// Pending tasks are discarded, not run. A later AddDelayedTask still queues and creates a
        /// new timer, but its ticks return at once because _server is null.
        /// </summary>
        public void Dispose()
        {
            if (_delayedTasks != null)
            {
                _delayedTasks.Clear();
            }

            if (_executeDelayedTaskTimer != null)
            {
                _executeDelayedTaskTimer.Stop();
                _executeDelayedTaskTimer = null;
            }

            if (_server != null)
            {
                _server = null;
            }
        }

        /// <summary>
        /// Ré-Armer le timer.
        /// </summary>
        private void StartExecuteDelayedTaskTimer()
        {
            try
            {
                if (_executeDelayedTaskTimer != null && _executeDelayedTaskTimer.Enabled == false)
                {
                    _executeDelayedTaskTimer.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                this._logger.Warn("WcfTaskAggregator.StartExecuteDelayedTaskTimer error : " + ex.Message);
            }
        }

        /// <summary>
        /// Désarmer le timer.
        /// </summary>
        private void StopExecuteDelayedTaskTimer()
        {
            try
            {
                if (_executeDelayedTaskTimer != null && _executeDelayedTaskTimer.Enabled)
                {
                    _executeDelayedTaskTimer.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                this._logger.Warn("WcfTaskAggregator.StopExecuteDelayedTaskTimer error : " + ex.Message);
            }
        }

        /// <summary>
        /// Tevénement déclencheur du timer.
        /// </summary>
        /// <param name="sender">Référence à l'objet à l'origine de l'événement.</param>
        /// <param name="e">Données de l'événement.</param>
        private void ExecuteDelayedTaskTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread each interval; ticks can overlap when a hand-off
            // outlasts the interval.
            LaunchDelayedTasks();
        }

        /// <summary>
        /// Lancer les tâches en attentes.
        /// Rq : Les tâches sont exécutées à la fin de l'intervalle, donc il faudra optimiser la durée
        ///      entre chaque envoi pour ne pas non plus retarder outrageusement les sous-tâches.
        ///      Cela dépendra de l'état du serveur.
        /// </summary>
        private void LaunchDelayedTasks()
        {
            try
            {
                if (_server == null)
                {
                    return;
                }

                List<IWcfClientRequestTask> tasks = null;
                // Snapshot and clear share one lock, so a task added concurrently lands in exactly
                // one batch.
                lock (_syncLock)
                {
                    if (_delayedTasks != null)
                    {
                        tasks = _delayedTasks.ToList();
                        _delayedTasks.Clear();
                    }
                }

                // Empty ticks return here without pausing the timer.
                if (tasks.IsNullOrEmpty())
                {
                    return;
                }

                // Pausing stops further ticks from dispatching while this batch is handed over.
                // The finally re-enables the timer even if the server throws.
                StopExecuteDelayedTaskTimer();

                try
                {
                    // Lower DelayedTaskPriority runs first: priorities 2, 0, 1 go as 0, 1, 2, and
                    // equal values keep their queue order. aggregate is passed as false.
                    _server.ExecuteSubTaskAsync(tasks.OrderBy(t => t.DelayedTaskPriority).ToList(), _serverClientInfo, false);
                }
                finally
                {
                    StartExecuteDelayedTaskTimer();
                }
            }
            catch (Exception ex)
            {
                // A failed hand-off is only logged; its tasks were already removed from the queue
                // and are not retried.
                this._logger.Warn("AddDelayedTask error : " + ex.Message);
            }
        }
    }
}
