/*
 * Tests two core pieces: delivery of named messages between services by subscription priority, and
 * XML data managers that store one cloneable value with optional temporary file, backup, flush and
 * read-back. The first test builds several recording services that share one list, sends one
 * message and checks the order of the entries. The second test drives a writer, a read-only
 * reader, a recovering manager and a missing-file manager in sequence over one temporary folder,
 * and each step depends on the files the one before it left.
 */
using Atom.Mvp;
using Xunit;

namespace LapMonitor.Tests.Mvp
{
  public class MvpCoreTests
  {
    /// <summary>
    /// A message reaches every subscriber, higher priority first, equal priorities in subscription
    /// order; a subscriber of another message gets nothing.
    /// </summary>
    [Fact]
    public void MessageReachesSubscribersByPriority()
    {
      var received = new List<string>();
      // The GUID suffix makes the message name unique, so subscribers left over from other tests
      // in the same process cannot add entries.
      var message = "Test" + Guid.NewGuid();
      var services = new[]
      {
        new RecordingService( "normal", message, MsgPriority.Normal, received ),
        new RecordingService( "lowest", message, MsgPriority.Lowest, received ),
        new RecordingService( "highest", message, MsgPriority.Highest, received ),
        new RecordingService( "normal2", message, MsgPriority.Normal, received ),
        new RecordingService( "other", "Other" + Guid.NewGuid(), MsgPriority.Highest, received ),
      };
      try
      {
        services[0].Send( message, 42 );
        // Highest comes first, then the two Normal services in construction order, then Lowest;
        // "other" never appears, and the sender "normal" gets its own message.
        Assert.Equal( new[] { "highest:42", "normal:42", "normal2:42", "lowest:42" }, received );
      }
      finally
      {
        // Every service is unsubscribed even when the assertion fails, so no subscription outlives
        // the test.
        foreach( var service in services )
          service.Stop();
      }
    }

    /// <summary>
    /// Safe write (temporary file, backup, flush, read-back), read by a read-only manager that
    /// never writes, and recovery from the backup when the file is damaged.
    /// </summary>
    [Fact]
    public void XmlManagerWritesReadsAndFallsBackOnBackup()
    {
      string dir = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() );
      string path = Path.Combine( dir, "data.xml" );
      var writer = new NoteManager { FilePath = path, IsBackupEnabled = true, IsTempEnabled = true, IsFlushToDiskEnabled = true, IsReadAfterWriteEnabled = true };
      writer.SetValue( new Note { Text = "first" }, true );
      // The second write is what leaves "first" in the backup file, and the recovery step further
      // down relies on that.
      writer.SetValue( new Note { Text = "second" }, true );
      Assert.False( writer.IsLastFailure );
      // A successful write leaves no temporary file behind.
      Assert.False( File.Exists( path + ".tmp" ) );
      Assert.True( File.Exists( path + ".backup.lm2p" ) );

      var reader = new NoteManager { FilePath = path, IsReadOnly = true };
      reader.Read();
      Assert.False( reader.IsLastFailure );
      Assert.Equal( "second", reader.GetValue().Text );
      // The read-only manager accepts the value in memory, but the next Read still returns
      // "second" from disk.
      reader.SetValue( new Note { Text = "not written" }, true );
      reader.Read();
      Assert.Equal( "second", reader.GetValue().Text );

      // Truncated XML makes the main file unreadable; a manager with backup enabled then recovers
      // "first", the value held before the second write.
      File.WriteAllText( path, "<Note><Text>broken" );
      var recovering = new NoteManager { FilePath = path, IsBackupEnabled = true };
      recovering.Read();
      Assert.False( recovering.IsLastFailure );
      Assert.Equal( "first", recovering.GetValue().Text );

      var missing = new NoteManager { FilePath = Path.Combine( dir, "missing.xml" ) };
      // A file that was never written makes Read report a failure and a reason instead of
      // throwing.
      missing.Read();
      Assert.True( missing.IsLastFailure );
      Assert.NotNull( missing.LastFailureReason );
      Directory.Delete( dir, true );
    }

    public class TestModel : Model
    {
    }

    /// <summary>
    /// Each instance subscribes to one message when it is built and appends "name:args" to the
    /// shared list when it receives that message.
    /// </summary>
    private sealed class RecordingService : Service<TestModel>
    {
      private readonly string name;
      private readonly List<string> received;

      public RecordingService( string name, string message, MsgPriority priority, List<string> received )
      {
        this.name = name;
        this.received = received;
        SubscribeMvpMsg( message, priority );
      }

      public void Send( string message, object args ) => SendMvpMsg( message, args );

      public void Stop() => UnsubscribeForAllMvpMsg();

      public override void OnMvpMsgreceived( string message, object args ) => received.Add( name + ":" + args );
    }

    public class Note : ICloneable
    {
      public string Text { get; set; }

      /// <summary>
      /// Clone returns a separate Note carrying the same Text.
      /// </summary>
      public object Clone() => new Note { Text = Text };
    }

    /// <summary>
    /// Adds nothing to DataManagerXml; each test instance sets its own path and options.
    /// </summary>
    private sealed class NoteManager : DataManagerXml<Note>
    {
    }
  }
}
