/*
 * Queues keyed messages from any thread and drains them on a timer, handing each one to a handler
 * looked up by key. Producers call TryAddToMsQueue. For a key in GroupMessageList, the value is
 * appended to a message with that key still in the queue instead of being queued again. Each timer
 * tick stops the timer, runs ProcessLoop, runs the AfterProcessLoopAction hook and restarts the
 * timer unless CloseView has run. The IsInitializing and IsClearingQueue flags make a running pass
 * stop early, and IsClearingQueue also makes new messages be dropped. The timer is created
 * stopped, and only Initialize (through AfterInitialize) starts it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace Atom.Mvp.Form
{
    public abstract class PresenterAsyncWinform<T> : Presenter<T> where T : class, IView
    {
        private readonly object initializeLockObject = new object();

        private readonly object queueLockObject = new object();

        private volatile bool isInitializing;

        private volatile bool isClearingQueue;

        private readonly object closeLockObject = new object();

        /// <summary>
        /// Read and written only under closeLockObject, so a tick that ends after CloseView sees it
        /// and leaves the timer stopped.
        /// </summary>
        private bool isClosed;

        /// <summary>
        /// Both constructors end in the one that overwrites this with its timerInterval argument,
        /// which is milliseconds for System.Timers.Timer.
        /// </summary>
        private readonly int timerInterval = 500;

        /// <summary>
        /// Holding this lock keeps a dequeue from removing an entry between the moment a grouped
        /// add finds it and the moment it appends to it.
        /// </summary>
        private readonly object blockingCollectionLockObject = new object();

        /// <summary>
        /// Each entry pairs a key with a list of payloads; a grouped key can gather several
        /// payloads in one list.
        /// </summary>
        private ConcurrentQueue<KeyValuePair<string, List<object>>> messageQueue;

        private Timer processTimer;

        /// <summary>
        /// Uses the default string comparer, so lookups are case-sensitive, unlike the
        /// GroupMessageList check.
        /// </summary>
        private Dictionary<string, Action<List<object>>> processActions;

        private List<string> groupMessageList;

        /// <summary>
        /// Passes false for disableLicenceCheck.
        /// </summary>
        protected PresenterAsyncWinform(T aView, int timerInterval) 
            : this(aView, timerInterval, false)
        {
        }

        protected PresenterAsyncWinform(T aView, int timerInterval, bool disableLicenceCheck)
            : base(aView, disableLicenceCheck)
        {
            this.timerInterval = timerInterval;
            this.groupMessageList = new List<string>();
            this.messageQueue = new ConcurrentQueue<KeyValuePair<string, List<object>>>();
            this.processActions = new Dictionary<string, Action<List<object>>>();
            this.processTimer = new Timer();
            this.processTimer.Interval = this.timerInterval;
            // No SynchronizingObject is set, so Elapsed, and with it every handler in
            // ProcessActions, runs on a thread-pool thread rather than the UI thread.
            this.processTimer.Elapsed += ProcessTimerTicked;
        }

        public Timer ProcessTimer
        {
            get { return this.processTimer; }
        }

        /// <summary>
        /// Handlers must be registered here by key; a message whose key has no entry is discarded
        /// without a call.
        /// </summary>
        public Dictionary<string, Action<List<object>>> ProcessActions
        {
            get { return this.processActions; }
        }

        public List<String> GroupMessageList
        {
            get { return this.groupMessageList; }
        }

        public bool IsInitializing
        {
            get
            {
                lock (this.initializeLockObject)
                {
                    return this.isInitializing;
                }
            }
            set
            {
                lock (this.initializeLockObject)
                {
                    this.isInitializing = value;
                }
            }
        }

        public bool IsClearingQueue
        {
            get
            {
                lock (this.queueLockObject)
                {
                    return this.isClearingQueue;
                }
            }
            set
            {
                lock (this.queueLockObject)
                {
                    this.isClearingQueue = value;
                }
            }
        }

        /// <summary>
        /// IsClearingQueue is set first, so new messages are dropped and a running ProcessLoop
        /// leaves at its next check; it is not reset here. base.CloseView runs even if stopping
        /// fails.
        /// </summary>
        public override void CloseView()
        {
            try
            {
                this.IsClearingQueue = true;
                lock (this.closeLockObject)
                {
                    this.isClosed = true;
                }
                this.StopProcessTask();
            }
            catch (Exception exc)
            {
                this.Logger.Warn("ClosePresenter: " + exc.Message);
            }
            finally
            {
                base.CloseView();
            }
        }

        /// <summary>
        /// BeginInitializing runs with the timer stopped and IsInitializing set. Whether or not it
        /// throws, the flag is cleared, EndInitializing runs, and AfterInitialize restarts the
        /// timer.
        /// </summary>
        protected void Initialize()
        {
            this.IsInitializing = true;
            try
            {
                // Stopping first keeps a new tick from draining the queue while the subclass
                // rebuilds; a pass already running sees IsInitializing and breaks after its
                // current message.
                this.ProcessTimer.Stop();
                this.BeginInitializing();
            }
            catch (Exception exc)
            {
                this.Logger.Warn("InitializeGridView: " + exc.Message);
            }
            finally
            {
                this.IsInitializing = false;
                this.EndInitializing();
                this.AfterInitialize();
            }
        }

        protected virtual void AfterInitialize()
        {
            try
            {
                this.ProcessTimer.Start();
            }
            catch (Exception exc)
            {
                this.Logger.Warn("AfterInitialize: " + exc.Message);
            }
        }

        protected virtual void BeginInitializing()
        {
        }

        protected virtual void EndInitializing()
        {
        }

        /// <summary>
        /// Dequeues until the queue is empty or a flag is raised. Messages with an empty key, null
        /// data or no registered handler are dropped. An exception from a handler ends the whole
        /// pass; the messages still queued wait for the next tick.
        /// </summary>
        protected void ProcessLoop()
        {
            try
            {
                while (true)
                {
                    // Both flags are read again before every message, so Initialize, CloseView or
                    // ReInitBlockingCollection can stop a pass between two messages.
                    bool isInialized = this.IsInitializing;
                    bool isCleared = this.IsClearingQueue;

                    if (isInialized == true)
                    {
                        break;
                    }
                    if (isCleared == true)
                    {
                        break;
                    }

                    bool isMessageQueueNull = this.messageQueue == null;
                    if (isMessageQueueNull == true)
                    {
                        break;
                    }

                    KeyValuePair<string, List<object>> message;
                    bool isDequeue = this.TryDequeueMessage(out message);
                    if (isDequeue == false)
                    {
                        break;
                    }

                    string messageKey = message.Key;
                    bool isMessageKeyNullOrEmpty = String.IsNullOrEmpty(messageKey);
                    if (isMessageKeyNullOrEmpty)
                    {
                        continue;
                    }

                    List<object> messageData = message.Value;
                    bool isMessageDataNull = messageData == null;
                    if (isMessageDataNull == true)
                    {
                        continue;
                    }

                    Action<List<object>> action;
                    bool isActionFound = this.processActions.TryGetValue(messageKey, out action);
                    if (isActionFound == false)
                    {
                        continue;
                    }

                    action.Invoke(messageData);
                }
            }
            catch (Exception exc)
            {
                this.Logger.Warn("ProcessLoop: " + exc.Message);
            }
        }

        protected void StopProcessTask()
        {
            try
            {
                this.processTimer?.Stop();
            }
            catch (Exception exc)
            {
                this.Logger.Warn("StopProcessTask: " + exc.Message);
            }
        }

        /// <summary>
        /// Empties the queue. While this runs, IsClearingQueue makes TryAddToMsQueue drop new
        /// messages and makes ProcessLoop stop. The finally block clears the flag again.
        /// </summary>
        protected void ReInitBlockingCollection()
        {
            try
            {
                this.IsClearingQueue = true;

                if (this.messageQueue != null)
                {
                    while (this.messageQueue.Count > 0)
                    {
                        KeyValuePair<string, List<object>> tmp;
                        this.messageQueue.TryDequeue(out tmp);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.IsClearingQueue = false;
            }
        }

        /// <summary>
        /// Drops the message if the key is empty, the value is null, or the queue is being cleared.
        /// Example: with "Update" in GroupMessageList and ("Update",[a]) still queued, adding
        /// ("Update", b) gives ("Update",[a,b]), and the handler runs once with both values. For a
        /// key that is not grouped, two entries are queued and the handler runs twice.
        /// </summary>
        protected void TryAddToMsQueue(KeyValuePair<string, object> args)
        {
            try
            {
                bool isInvalidArgs = string.IsNullOrEmpty(args.Key) || (args.Value == null);
                bool isClearingQueue = this.IsClearingQueue;
                bool isNullQueue = this.messageQueue == null;
                bool isInvalidState = isInvalidArgs || isClearingQueue || isNullQueue;

                if (isInvalidState)
                {
                    return;
                }

                // The list check ignores case, but the search below compares keys exactly, so a
                // payload merges only into an entry with the same spelling.
                bool anyIsGrouped = this.groupMessageList.Any(x => x.Equals(args.Key, StringComparison.InvariantCultureIgnoreCase));
                if (anyIsGrouped)
                {
                    lock (this.blockingCollectionLockObject)
                    {
                        // Works on a snapshot. Only the first matching entry gets the value, and
                        // because it is still queued, its handler will see the appended item.
                        foreach (var entry in this.messageQueue.ToArray())
                        {
                            if (entry.Key == args.Key && entry.Value != null)
                            {
                                entry.Value.Add(args.Value);
                                return;
                            }
                        }
                    }
                }

                // A key that is not grouped, or has no queued entry, starts a new entry with a
                // one-item list.
                this.messageQueue.Enqueue(new KeyValuePair<string, List<object>>(args.Key, new List<object>() { args.Value }));
                return;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs after each tick's pass, but it is skipped while initializing or clearing.
        /// </summary>
        protected virtual void AfterProcessLoopAction()
        {
        }

        protected bool TryDequeueMessage(out KeyValuePair<string, List<object>> msg)
        {
            lock (this.blockingCollectionLockObject)
            {
                return this.messageQueue.TryDequeue(out msg);
            }
        }

        /// <summary>
        /// Stopping on entry keeps ticks from overlapping when a pass takes longer than the
        /// interval. The interval is therefore measured from the end of one pass to the next tick.
        /// </summary>
        private void ProcessTimerTicked(object sender, ElapsedEventArgs e)
        {
            this.processTimer?.Stop();
            this.ProcessLoop();
            // Post process actions
            this.PostProcessAction();
            // Does not restart once CloseView has run, even if it stopped the timer mid-tick.
            lock (this.closeLockObject)
            {
                if (!this.isClosed)
                {
                    this.processTimer?.Start();
                }
            }
        }

        private void PostProcessAction()
        {
            bool isInitializing = this.IsInitializing;
            bool isClearingQueue = this.IsClearingQueue;

            if (isInitializing || isClearingQueue)
            {
                return;
            }

            AfterProcessLoopAction();
        }
    }
}
