/*
 * Shared cache of IWcfMessage objects keyed by CacheKey, with a record of pending asks so that
 * callers missing the same message wait until the first caller stores it. TryGetMessage waits
 * while an ask is pending, reads the cache and registers an ask on a miss. SetMessage stores the
 * message and clears the ask. A timer fires every second to evict expired entries and asks older
 * than three minutes, all under one ReaderWriterLock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using NLog;
using Timer=System.Timers.Timer;

namespace Atom.Network.Wcf
{
	public class WcfMessageCache
	{
		/// <summary>
		/// Acquiring the ReaderWriterLock throws after this many milliseconds; SetMessage and
		/// TryGetMessage catch and log such failures.
		/// </summary>
		private const int LockTimeout = 30000; // 30 seconds
		private const int RecycleInterval = 1000; // 1 second
		private const int AskTimeout = 180000; // 3 minutes

		private readonly System.Threading.ReaderWriterLock rwl = new System.Threading.ReaderWriterLock();
		private readonly Dictionary<string, MessageCached> _cache = new Dictionary<string, MessageCached>();
		/// <summary>
		/// Maps a key to the UTC time a caller first missed it; the entry stays while someone is
		/// expected to fetch the message and call SetMessage for that key.
		/// </summary>
		private readonly Dictionary<string, DateTime> _asks = new Dictionary<string, DateTime>();

		private readonly Timer _recycleTimer = new Timer(RecycleInterval);
		private readonly Logger _logger = LogManager.GetCurrentClassLogger();

		public WcfMessageCache()
		{
			_recycleTimer.Elapsed += RecycleTimer_Elapsed;
			_recycleTimer.Start();
		}


		~WcfMessageCache()
		{
			_recycleTimer.Stop();
			_recycleTimer.Elapsed -= RecycleTimer_Elapsed;
			_recycleTimer.Dispose();
		}


		/// <summary>
		/// Replaces any entry with the same key, which restarts its lifetime and call count, and
		/// removes a pending ask so that waiting TryGetMessage callers stop polling.
		/// </summary>
		public void SetMessage(IWcfMessage wcfMessage)
		{
			try
			{
				rwl.AcquireWriterLock(LockTimeout);
				try
				{
					var key = wcfMessage.CacheKey;
					if (_cache.ContainsKey(key))
						_cache[key] = new MessageCached(wcfMessage);
					else
						_cache.Add(key, new MessageCached(wcfMessage));

					if (_asks.ContainsKey(key))
						_asks.Remove(key);
				}
				finally
				{
					rwl.ReleaseWriterLock();
				}
			}
			catch (Exception ex)
			{
				_logger.Error("SetMessage to cache: " + ex.Message);
			}
		}


		public bool TryGetMessage(string msgKey, out IWcfMessage wcfMessage)
		{
			bool returned = false;
			wcfMessage = null;

			try
			{
				// Block while the message is asked by another caller
				bool first = IsMessageAsked(msgKey);
				DateTime asked = DateTime.UtcNow;
				// Polls every 100 ms until SetMessage or RecycleAsks removes the ask, or until 185
				// seconds have passed, which is 5 seconds beyond the ask timeout.
				while (first)
				{
					Thread.Sleep(100);
					var elapsed = DateTime.UtcNow.Subtract(asked);
					first = (IsMessageAsked(msgKey) && elapsed.TotalMilliseconds < AskTimeout+5000);
				}

				rwl.AcquireReaderLock(LockTimeout);
				try
				{
					MessageCached cached;
					returned = _cache.TryGetValue(msgKey, out cached);
					if (returned)
					{
						cached.IncrementCall();
						wcfMessage = cached.Msg;
					}
				}
				finally
				{
					rwl.ReleaseReaderLock();
				}

				// Registering ask for message if not exists
				if (!returned)
				{
					// After this the current caller is the one expected to supply the message, and
					// later callers for the key wait in the loop above; an existing ask keeps its
					// original time.
					rwl.AcquireWriterLock(LockTimeout);
					try
					{
						if (!_asks.ContainsKey(msgKey))
							_asks.Add(msgKey, DateTime.UtcNow);
					}
					finally
					{
						rwl.ReleaseWriterLock();
					}
				}
			}
			catch (Exception ex)
			{
				// A lock timeout ends here, and the method returns whatever was found before it,
				// possibly false.
				_logger.Error("TryGetMessage from cache: " + ex.Message);
			}

			return returned;
		}


		private bool IsMessageAsked(string msgKey)
		{
			bool asked = false;

			rwl.AcquireReaderLock(LockTimeout);
			try
			{
				asked = _asks.ContainsKey(msgKey);
			}
			finally
			{
				rwl.ReleaseReaderLock();
			}
			
			return asked;
		}


		private void RecycleTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping the timer during recycling keeps Elapsed callbacks, which run on pool
			// threads, from overlapping.
			_recycleTimer.Stop();

			RecycleCache();
			RecycleAsks();

			_recycleTimer.Start();
		}


		private void RecycleCache()
		{
			// Expired keys are collected under the reader lock and removed afterwards under the
			// writer lock, because the dictionary cannot be modified while it is being enumerated.
			var recylcleList = new List<string>();

			// Select messages to recycle
			rwl.AcquireReaderLock(LockTimeout);
			try
			{
				foreach (var cached in _cache.Values)
				{
					if (cached.RemainingLife < 0)
					{
						recylcleList.Add(cached.Msg.CacheKey);
						_logger.Info($"Message removed from cache - CallCount: {cached.CallCount} - LifeTime: {cached.LifeTime.ToString("0")} s - {cached.Msg.GetType().Name}");
					}
				}
			}
			finally
			{
				rwl.ReleaseReaderLock();
			}

			// Recycle messages (write locked)
			rwl.AcquireWriterLock(LockTimeout);
			try
			{
				foreach (var key in recylcleList)
				{
					_cache.Remove(key);
				}
			}
			finally
			{
				rwl.ReleaseWriterLock();
			}
		}


		private void RecycleAsks()
		{
			var recycleList = new List<string>();

			// Select messages to recycle
			rwl.AcquireReaderLock(LockTimeout);
			try
			{
				foreach (var kv in _asks)
				{
					var elapsed = DateTime.UtcNow.Subtract(kv.Value);
					if (elapsed.TotalMilliseconds > AskTimeout)
					{
						recycleList.Add(kv.Key);
						_logger.Info("Ask timeout - Retry allow for message " + kv.Key);
					}
				}
			}
			finally
			{
				rwl.ReleaseReaderLock();
			}

			// Recycle messages (write locked)
			rwl.AcquireWriterLock(LockTimeout);
			try
			{
				foreach (var key in recycleList)
				{
					_asks.Remove(key);
				}
			}
			finally
			{
				rwl.ReleaseWriterLock();
			}
		}

		#region MessageCached

		internal class MessageCached
		{
			public MessageCached(IWcfMessage msg)
			{
				Msg = msg;
				CacheDateUtc = DateTime.UtcNow;
			}


			public IWcfMessage Msg { get; private set; }


			private int _callCount = 0;
			public int CallCount => _callCount;


			public DateTime CacheDateUtc { get; private set; }


			private long _lastCallDateTicks = 0;
			public DateTime LastCallDateUtc => new DateTime(_lastCallDateTicks);


			/// <summary>
			/// An entry lives CacheLifeTime ms from caching, extended while in use to half that
			/// span after the last call. For example, with CacheLifeTime 60000, cached 50 s ago and
			/// last called 10 s ago, max(60-50, 30-10) leaves 20 s. RecycleCache removes the entry
			/// once the value is negative.
			/// </summary>
			public double RemainingLife
			{
				get
				{
					double remaining;

					// first time
					var elapsed = DateTime.UtcNow.Subtract(CacheDateUtc);
					var remainingCacheDate = ((float) Msg.CacheLifeTime / 1000) - elapsed.TotalSeconds;

					if (CallCount == 0)
					{
						remaining = remainingCacheDate;
					}
					else
					{
						var lastElapsed = DateTime.UtcNow.Subtract(LastCallDateUtc);
						var remainingLastCallDate = ((float) Msg.CacheLifeTime / 1000 * 0.5f) - lastElapsed.TotalSeconds;
						remaining = Math.Max(remainingCacheDate, remainingLastCallDate);
					}

					return remaining;
				}
			}


			public double LifeTime => DateTime.UtcNow.Subtract(CacheDateUtc).TotalSeconds;


			/// <summary>
			/// The count uses Interlocked because several TryGetMessage callers may reach this at
			/// once under the shared reader lock.
			/// </summary>
			public void IncrementCall()
			{
				Interlocked.Increment(ref _callCount);
				_lastCallDateTicks = DateTime.UtcNow.Ticks;
			}
		}

		#endregion
	}
}
