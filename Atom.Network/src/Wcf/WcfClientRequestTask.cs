/*
 * This is the base for running a WCF message as a task, plus a timer-driven scheduler that runs
 * registered tasks again and again and broadcasts their results. A task wraps one message. Execute
 * and ExecuteAsync both run BeforeExecuteTask, ExecuteTask and FinalizeTask in that order, unless
 * the message's result came from a cache, and then log the duration. On each tick the scheduler
 * calls Execute on every task, sends any message that has a result to all clients through the
 * server, and clears results before and after each run. The timer starts only after at least one
 * task is registered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Atom.Core;
using NLog;

namespace Atom.Network.Wcf
{
    /// <summary>
    /// Signature of TaskFinished: the executed message and the task's sub-task list.
    /// </summary>
    public delegate void TaskFinishedEventHandler(IWcfMessage msg, List<IWcfClientRequestTask> subTasks);

    /// <summary>
    /// TM is the concrete message type; tasks with different TM never compare equal in
    /// IsSameTaskArguments.
    /// </summary>
    public abstract class WcfClientRequestTask<TM> : IWcfClientRequestTask where TM : class, IWcfMessage
    {
        private readonly TM _msg;
        private readonly List<IWcfClientRequestTask> _subTasks;
        private bool _delayedTaskWithArgumentsAggregation;


        /// <summary>
        /// A null message throws ArgumentNullException, so Msg is non-null for the whole life of
        /// the task.
        /// </summary>
        protected WcfClientRequestTask(TM msg)
        {
            _subTasks = new List<IWcfClientRequestTask>();
            LogTaskInfoOnlyIfHasResult = false;
            if (msg != null)
                _msg = msg;
            else
                throw new ArgumentNullException("The wcfMessage object passed in WcfClientRequestTask contructor is null.");
        }

        public event TaskFinishedEventHandler TaskFinished;

        public TM Msg => _msg;

        public List<IWcfClientRequestTask> SubTasks => _subTasks;

        public bool DelayedTaskWithArgumentsAggregation
        {
            get => _delayedTaskWithArgumentsAggregation;
            set => _delayedTaskWithArgumentsAggregation = value;
        }

        public bool IsDelayedTask => Msg?.IsDelayedTask ?? false;

        public int DelayedTaskPriority => Msg?.DelayedTaskPriority ?? 0;

        /// <summary>
        /// When true, the duration is logged only if the run produced a result; the constructor
        /// sets it to false.
        /// </summary>
        public bool LogTaskInfoOnlyIfHasResult { get; set; }

        /// <summary>
        /// Raises TaskFinished after the run; if the run throws, the event is skipped and the
        /// exception propagates. threadContext is not used.
        /// </summary>
        public void ExecuteAsync(object threadContext)
        {
            ExecuteAndLog();
            TaskFinished?.Invoke(_msg, SubTasks);
        }

        /// <summary>
        /// Does the same run as ExecuteAsync but returns the message, whose result the caller
        /// reads; no event is raised.
        /// </summary>
        public IWcfMessage Execute(object threadContext)
        {
            ExecuteAndLog();
            return _msg;
        }

        /// <summary>
        /// Returns false for a null task, a task of another message type, or any exception from the
        /// comparison; otherwise the message's IsSameArgument decides.
        /// </summary>
        public bool IsSameTaskArguments(IWcfClientRequestTask task)
        {
            if (task == null || Msg == null)
                return false;

            try
            {
                var objTask = task as WcfClientRequestTask<TM>;
                if (objTask == null || objTask.Msg == null)
                    return false;

                return objTask.Msg.IsSameArgument(Msg);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The default never aggregates; subclasses can override it.
        /// </summary>
        public virtual bool AggregateArguments(List<IWcfClientRequestTask> tasks)
        {
            return false;
        }

        /// <summary>
        /// Clears the result only when one is present.
        /// </summary>
        public void ResetMessageResult()
        {
            if (_msg != null)
                if (_msg.HasResult)
                    _msg.ResetResult();
        }

        private void ExecuteAndLog()
        {
            // A result set from a cache skips all three steps; only the cache time is logged,
            // formatted in the current culture.
            if (Msg.IsResultSettedFromCache)
            {
                if (Msg.IsLogged)
                    LogInfo("Computing of " + Msg.GetType().Name + " from cache in " + Msg.CacheAssessTime.TotalSeconds.ToString("0.000") + " s");
            }
            else
            {
                var start = DateTime.Now;
                BeforeExecuteTask();
                ExecuteTask();
                FinalizeTask();
                var span = DateTime.Now.Subtract(start);
                if (Msg.IsLogged)
                {
                    // Logs when the flag is off, or when it is on and the message has a result;
                    // the invariant culture keeps a dot as the decimal separator.
                    if ((LogTaskInfoOnlyIfHasResult && Msg.HasResult) || !LogTaskInfoOnlyIfHasResult)
                        LogInfo(string.Format("Computing of {0} in {1} s", Msg.GetType().Name, span.TotalSeconds.ToString("0.000", CultureInfo.InvariantCulture)));
                }
            }
        }

        public abstract void LogMessage(WcfClientInfo clientInfo);

        public abstract void LogInfo(string txt);

        protected abstract void FinalizeTask();

        protected abstract void ExecuteTask();

        protected abstract void BeforeExecuteTask();
    }

    public class WcfClientRequestTaskScheduler : IDisposable
    {
        private IWcfServer _server;
        private System.Timers.Timer _internalTimer;
        private List<IWcfClientRequestTask> _clientRequestTasks;
        private WcfClientInfo<IObjWcfClient> _serverClientInfo;
        /// <summary>
        /// The constructor replaces this with the class logger.
        /// </summary>
        private Logger _logger = LogManager.CreateNullLogger();
        /// <summary>
        /// Volatile, so a stop requested from another thread is seen by a pass running on the timer
        /// thread.
        /// </summary>
        private volatile bool _stopRequested;

        /// <summary>
        /// interval is in milliseconds; the timer is created stopped and needs StartTaskTimer.
        /// </summary>
        public WcfClientRequestTaskScheduler(int interval, IWcfServer server)
        {
            _logger = LogManager.GetCurrentClassLogger();
            _clientRequestTasks = new List<IWcfClientRequestTask>();
            _internalTimer = new System.Timers.Timer(interval);
            _internalTimer.Elapsed += InternalTimer_Elapsed;
            _server = server;
            // A fixed server identity with an empty client id, used for a client record whose
            // callback is null.
            var clientCrendential = new ClientCredentials { IdClient = Guid.Empty, TypeClient = "Server", UserLogin = "TeamdbServer", VersionClient = "Last" };
            _serverClientInfo = new WcfClientInfo<IObjWcfClient>(clientCrendential, clientCrendential.VersionClient, clientCrendential.IdClient, clientCrendential.TypeClient, clientCrendential.UserLogin, DateTime.Now, clientCrendential.UserLogin, Environment.MachineName, null);
        }

        /// <summary>
        /// Null tasks are ignored; a registered task stays in the list for every later pass.
        /// </summary>
        public void AddTask(IWcfClientRequestTask task)
        {
            if (task == null)
                return;
            if (_clientRequestTasks == null)
                _clientRequestTasks = new List<IWcfClientRequestTask>();

            _clientRequestTasks.Add(task);
        }

        /// <summary>
        /// Clears the stop flag even when the timer cannot start; the timer starts only if it is
        /// stopped and at least one task is registered, so AddTask must come first.
        /// </summary>
        public void StartTaskTimer()
        {
            _stopRequested = false;
            try
            {
                if (_internalTimer != null && !_internalTimer.Enabled && !_clientRequestTasks.IsNullOrEmpty())
                    _internalTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                _logger.Warn("WcfClientRequestTaskScheduler.StartTaskTimer error : " + ex.Message);
            }
        }

        /// <summary>
        /// The flag is set first, so a pass already running breaks before its next task and does
        /// not restart the timer.
        /// </summary>
        public void StopTaskTimer()
        {
            _stopRequested = true;
            try
            {
                if (_internalTimer != null && _internalTimer.Enabled)
                    _internalTimer.Enabled = false;
            }
            catch (Exception ex)
            {
                _logger.Warn("WcfClientRequestTaskScheduler.StopTaskTimer error : " + ex.Message);
            }
        }

        /// <summary>
        /// Applies the new interval only when it differs from the current one.
        /// </summary>
        public void SetInterval(int value)
        {
            if (_internalTimer != null && _internalTimer.Interval != value)
                _internalTimer.Interval = value;
        }

        /// <summary>
        /// After Dispose, the flag keeps a running pass from restarting the timer, and the server
        /// reference is dropped so results are no longer sent.
        /// </summary>
        public void Dispose()
        {
            _stopRequested = true;
            _internalTimer?.Dispose();
            _server = null;
        }

        /// <summary>
        /// The timer is stopped during the pass so slow tasks do not overlap the next tick. Because
        /// it restarts after the last task, the interval counts from the end of a pass. If a task
        /// throws, the warning is logged and the pass goes on; a stop during a pass keeps it stopped.
        /// </summary>
        private void InternalTimer_Elapsed(object sender, EventArgs e)
        {
            try
            {
                if (!_clientRequestTasks.IsNullOrEmpty())
                {
                    _logger.Debug(string.Format("WcfClientRequestTaskScheduler Elapsed at {0}", DateTime.Now));
                    _internalTimer.Enabled = false;
                    foreach (var task in _clientRequestTasks)
                    {
                        if (_stopRequested)
                            break;
                        if (task != null)
                        {
                            try
                            {
                                // Cleared before running, so a result left over from an earlier
                                // run is not sent again.
                                task.ResetMessageResult();
                                var msg = task.Execute(null);
                                // Copied into a local, so a Dispose on another thread cannot set
                                // it to null between the check and the send.
                                var server = _server;
                                if (msg != null && msg.HasResult && server != null)
                                    server.SendToAllClient(msg);
                                // Cleared again, so the task holds no result until its next run.
                                task.ResetMessageResult();
                            }
                            catch (Exception ex)
                            {
                                _logger.Warn("WcfClientRequestTaskScheduler error : " + ex.Message);
                            }
                        }
                    }
                    // Restarts through StartTaskTimer, which also clears the stop flag.
                    if (!_stopRequested)
                        StartTaskTimer();
                }
            }
            catch (Exception ex)
            {
                _logger.Warn("WcfClientRequestTaskScheduler error : " + ex.Message);
            }
        }
    }
}
