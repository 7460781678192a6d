#region using directives

using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Data manager persisted in an XML file (XmlSerializer). The flags make writing safer:
    /// temporary file then replace, backup copy of the previous file, flush to the disk, and
    /// read-back check. IsLastFailure and LastFailureReason describe the last read or write.
    /// </summary>
    public abstract class DataManagerXml<T> : DataManager<T> where T : class, ICloneable, new()
    {
        #region Private fields

        private const string BackupExtension = ".backup.lm2p";

        private const string TempExtension = ".tmp";

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(T));

        /// <summary>
        /// One write at a time; asynchronous writes run in the order they were asked.
        /// </summary>
        private readonly object fieldWriteLock = new object();

        private Task fieldLastWrite = Task.FromResult(0);

        #endregion

        #region Properties

        public string FilePath { get; set; }

        /// <summary>
        /// A read-only manager never writes its file.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Before a write replaces the file, the previous file is kept as FilePath + ".backup.lm2p"; a
        /// read that fails falls back on it.
        /// </summary>
        public bool IsBackupEnabled { get; set; }

        /// <summary>
        /// The data is written to FilePath + ".tmp" first, which then replaces the file.
        /// </summary>
        public bool IsTempEnabled { get; set; }

        public bool IsFlushToDiskEnabled { get; set; }

        /// <summary>
        /// After a write the file is read back and must deserialize.
        /// </summary>
        public bool IsReadAfterWriteEnabled { get; set; }

        /// <summary>
        /// Reads let other processes keep the file open for writing.
        /// </summary>
        public bool AllowSharedRead { get; set; }

        public bool IsLastFailure { get; private set; }

        public string LastFailureReason { get; private set; }

        #endregion

        #region Public methods

        public virtual void Read()
        {
            Read(false);
        }

        /// <summary>
        /// Loads the file into Value. A missing file is a failure, unless autoCreate is set: Value
        /// then becomes a new T, which is written when the manager is not read-only.
        /// </summary>
        public virtual void Read(bool autoCreate)
        {
            try
            {
                if (!File.Exists(FilePath))
                {
                    if (IsBackupEnabled && File.Exists(FilePath + BackupExtension))
                    {
                        SetReadValue(Deserialize(FilePath + BackupExtension));
                        Logger.Warn("File " + FilePath + " is missing, its backup was read.");
                        return;
                    }

                    if (!autoCreate)
                    {
                        SetFailure("File not found : " + FilePath);
                        return;
                    }

                    SetReadValue(new T());
                    if (!IsReadOnly)
                    {
                        Write();
                    }

                    return;
                }

                T value;
                try
                {
                    value = Deserialize(FilePath);
                }
                catch (Exception ex)
                {
                    if (!IsBackupEnabled || !File.Exists(FilePath + BackupExtension))
                    {
                        throw;
                    }

                    Logger.Warn("Read of " + FilePath + " failed (" + ex.Message + "), its backup is read.");
                    value = Deserialize(FilePath + BackupExtension);
                }

                SetReadValue(value);
            }
            catch (Exception ex)
            {
                SetFailure("Read of " + FilePath + " failed : " + ex.Message);
            }
        }

        /// <summary>
        /// Writes Value now, on the calling thread, after the asynchronous writes already asked.
        /// </summary>
        public void Write()
        {
            var data = SerializeValue();
            if (data == null)
            {
                return;
            }

            Task pending;
            lock (fieldWriteLock)
            {
                pending = fieldLastWrite;
            }

            pending.Wait();
            WriteData(data);
        }

        /// <summary>
        /// Takes a copy of Value now and writes it on a worker thread.
        /// </summary>
        public void WriteAsynchrone()
        {
            var data = SerializeValue();
            if (data == null)
            {
                return;
            }

            lock (fieldWriteLock)
            {
                fieldLastWrite = fieldLastWrite.ContinueWith(t => WriteData(data), TaskScheduler.Default);
            }
        }

        public override void SetValue(T value, bool writeSynchrone = false)
        {
            base.SetValue(value, writeSynchrone);
            if (writeSynchrone)
            {
                Write();
            }
            else
            {
                WriteAsynchrone();
            }
        }

        #endregion

        #region Private methods

        private void SetReadValue(T value)
        {
            lock (Lock)
            {
                Value = value;
            }

            IsLastFailure = false;
            LastFailureReason = null;
        }

        private void SetFailure(string reason)
        {
            IsLastFailure = true;
            LastFailureReason = reason;
            Logger.Warn(reason);
        }

        private T Deserialize(string path)
        {
            var share = AllowSharedRead ? FileShare.ReadWrite | FileShare.Delete : FileShare.Read;
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, share))
            {
                return (T)Serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Null when nothing is to be written (read-only, no path or no value).
        /// </summary>
        private byte[] SerializeValue()
        {
            if (IsReadOnly || string.IsNullOrEmpty(FilePath))
            {
                return null;
            }

            using (var memory = new MemoryStream())
            {
                lock (Lock)
                {
                    if (Value == null)
                    {
                        return null;
                    }

                    Serializer.Serialize(memory, Value);
                }

                return memory.ToArray();
            }
        }

        private void WriteData(byte[] data)
        {
            lock (fieldWriteLock)
            {
                try
                {
                    var directory = Path.GetDirectoryName(Path.GetFullPath(FilePath));
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    var target = IsTempEnabled ? FilePath + TempExtension : FilePath;
                    if (!IsTempEnabled && IsBackupEnabled && File.Exists(FilePath))
                    {
                        File.Copy(FilePath, FilePath + BackupExtension, true);
                    }

                    using (var stream = new FileStream(target, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        stream.Write(data, 0, data.Length);
                        stream.Flush(IsFlushToDiskEnabled);
                    }

                    if (IsReadAfterWriteEnabled)
                    {
                        Deserialize(target);
                    }

                    if (IsTempEnabled)
                    {
                        if (File.Exists(FilePath))
                        {
                            if (IsBackupEnabled)
                            {
                                File.Copy(FilePath, FilePath + BackupExtension, true);
                            }

                            File.Delete(FilePath);
                        }

                        File.Move(target, FilePath);
                    }

                    IsLastFailure = false;
                    LastFailureReason = null;
                }
                catch (Exception ex)
                {
                    SetFailure("Write of " + FilePath + " failed : " + ex.Message);
                }
            }
        }

        #endregion
    }
}
