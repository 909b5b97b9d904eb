// Stands in for SQL Server, which does not run here: the connection string's Initial Catalog
// names the SQLite file <catalog>.db in the working directory, and the SQL goes to it as written.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient {
    public class SqlConnection {
        internal SqliteConnection Connection;

        public SqlConnection(string connectionString) {
            DbConnectionStringBuilder settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Only Initial Catalog is read; the stub ignores the other keys SqlClient uses to
            // reach a server, such as Data Source and credentials.
            Connection = new SqliteConnection("Data Source=" + settings["Initial Catalog"] + ".db;FailIfMissing=True");
        }

        public void Open() { Connection.Open(); }
        public void Close() { Connection.Close(); }
    }

    public class SqlCommand {
        SqliteCommand command = new SqliteCommand();

        public SqlCommand() {
            Parameters = new SqlParameterCollection { Parameters = command.Parameters };
        }

        public SqlConnection Connection { get; set; }
        public string CommandText { get { return command.CommandText; } set { command.CommandText = value; } }
        public SqlParameterCollection Parameters { get; private set; }

        public SqlDataReader ExecuteReader() {
            command.Connection = Connection.Connection;
            return new SqlDataReader(command.ExecuteReader());
        }
    }

    public class SqlParameterCollection {
        internal SqliteParameterCollection Parameters;

        public void AddWithValue(string parameterName, object value) {
            Parameters.AddWithValue(parameterName, value);
        }
    }

    public class SqlDataReader {
        DbDataReader reader;

        internal SqlDataReader(DbDataReader reader) {
            this.reader = reader;
        }

        public bool Read() { return reader.Read(); }
        public Guid GetGuid(int i) { return reader.GetGuid(i); }
        public float GetFloat(int i) { return reader.GetFloat(i); }
    }
}
