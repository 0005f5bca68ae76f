// Stand-in for SQL Server over SQLite (not the real Microsoft.Data.SqlClient): a command. Its T-SQL text is rewritten
// to SQLite (TSql.cs) and run statement by statement (Wsad.cs); the reader reads the result sets collected.
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlCommand : DbCommand
    {
        private string tekst = "";
        private SqlConnection polaczenie;
        private readonly SqlParameterCollection parametry = new SqlParameterCollection();

        public SqlCommand(string cmdText, SqlConnection connection) { CommandText = cmdText; polaczenie = connection; }

        public override string CommandText { get => tekst; set => tekst = value ?? ""; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlConnection Connection { get => polaczenie; set => polaczenie = value; }
        protected override DbConnection DbConnection { get => polaczenie; set => polaczenie = (SqlConnection)value; }
        protected override DbTransaction DbTransaction { get => null; set { } }

        public new SqlParameterCollection Parameters => parametry;
        protected override DbParameterCollection DbParameterCollection => parametry;

        protected override DbParameter CreateDbParameter() { return new SqlParameter(); }
        public override void Cancel() { }
        public override void Prepare() { }

        public override int ExecuteNonQuery() { return Uruchom().Zmienione; }

        public override object ExecuteScalar()
        {
            using (SqlDataReader r = ExecuteReader()) return r.Read() ? r.GetValue(0) : null;
        }

        public new SqlDataReader ExecuteReader() { return Uruchom().Czytnik(null); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Uruchom().Czytnik((behavior & CommandBehavior.CloseConnection) != 0 ? polaczenie : null);
        }

        // Runs the command with its parameters bound as variables; the result holds the result sets and the count of
        // changed rows.
        private Wykonanie Uruchom()
        {
            if (polaczenie == null) throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            var w = new Wykonanie(polaczenie.Wewnetrzne);
            foreach (SqlParameter p in parametry) w.Ustaw("@" + SqlParameterCollection.Nazwa(p.ParameterName), p.WartoscSqlite(), null);
            Maska maska = Maska.Zrob(tekst);
            w.Wykonaj(maska, Parser.Parsuj(maska.Tekst));
            return w;
        }
    }
}
