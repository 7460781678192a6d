#region using directives

using System;
using NLog;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Holds one value of the model behind a lock. Value starts as a new T. GetValue hands out a
    /// copy, so callers change the stored value only through SetValue.
    /// </summary>
    public abstract class DataManager<T> : IDataManager<T> where T : class, ICloneable, new()
    {
        #region Private fields

        private readonly object fieldLock = new object();

        #endregion

        #region Constructors

        protected DataManager()
        {
            Logger = LogManager.GetLogger(GetType().FullName);
            Value = new T();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lock to hold while Value is read or changed.
        /// </summary>
        protected object Lock
        {
            get
            {
                return fieldLock;
            }
        }

        protected T Value { get; set; }

        protected Logger Logger { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// A clone of the current value, or null when there is none.
        /// </summary>
        public T GetValue()
        {
            lock (Lock)
            {
                return (T)Value?.Clone();
            }
        }

        /// <summary>
        /// Replaces the value. Managers that persist it also write it here.
        /// </summary>
        public virtual void SetValue(T value, bool writeSynchrone = false)
        {
            SetValueWithoutWrite(value);
        }

        public void SetValueWithoutWrite(T value)
        {
            lock (Lock)
            {
                Value = value;
            }
        }

        #endregion

        #region Protected methods

        protected void SendMvpMsg(string message, object args = null)
        {
            MvpMessageBus.Send(message, args);
        }

        #endregion
    }
}
