// Stand-in for JetEntityFrameworkProvider's JetConnection (the Jet/Access provider for Entity Framework 6),
// which is not served here; Jet OLE DB only exists on Windows. The connection keeps its connection string
// and refuses to open, so the archive's Jet path compiles and fails plainly at run time.
using System;
using System.Data;
using System.Data.Common;

namespace JetEntityFrameworkProvider
{
    public class JetConnection : DbConnection
    {
        private ConnectionState state = ConnectionState.Closed;

        public override string ConnectionString { get; set; }

        public override string Database => string.Empty;

        public override string DataSource => string.Empty;

        public override string ServerVersion => string.Empty;

        public override ConnectionState State => state;

        public override void ChangeDatabase(string databaseName)
        {
            throw new PlatformNotSupportedException("Jet OLE DB is not available on this platform.");
        }

        public override void Open()
        {
            throw new PlatformNotSupportedException("Jet OLE DB is not available on this platform.");
        }

        public override void Close()
        {
            state = ConnectionState.Closed;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new PlatformNotSupportedException("Jet OLE DB is not available on this platform.");
        }

        protected override DbCommand CreateDbCommand()
        {
            throw new PlatformNotSupportedException("Jet OLE DB is not available on this platform.");
        }
    }
}
