// Stand-in for SQL Server over SQLite (not the real Microsoft.Data.SqlClient): a command. Its T-SQL text is rewritten
// to SQLite (TSql.cs) and run statement by statement (Wsad.cs); a single plain statement is handed to SQLite directly.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlCommand : DbCommand
    {
        private string tekst = "";
        private SqlConnection polaczenie;
        private SqlTransaction transakcja;
        private readonly SqlParameterCollection parametry = new SqlParameterCollection();

        public SqlCommand() { }
        public SqlCommand(string cmdText) { CommandText = cmdText; }
        public SqlCommand(string cmdText, SqlConnection connection) : this(cmdText) { polaczenie = connection; }
        public SqlCommand(string cmdText, SqlConnection connection, SqlTransaction transaction) : this(cmdText, connection) { transakcja = transaction; }

        public override string CommandText { get => tekst; set => tekst = value ?? ""; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlConnection Connection { get => polaczenie; set => polaczenie = value; }
        protected override DbConnection DbConnection { get => polaczenie; set => polaczenie = (SqlConnection)value; }

        public new SqlTransaction Transaction { get => transakcja; set => transakcja = value; }
        protected override DbTransaction DbTransaction { get => transakcja; set => transakcja = (SqlTransaction)value; }

        public new SqlParameterCollection Parameters => parametry;
        protected override DbParameterCollection DbParameterCollection => parametry;

        public new SqlParameter CreateParameter() { return new SqlParameter(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }
        public override void Cancel() { }
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            using (SqliteCommand c = Uruchom(out Wykonanie w)) return c != null ? c.ExecuteNonQuery() : w.Zmienione;
        }

        public override object ExecuteScalar()
        {
            using (SqlDataReader r = ExecuteReader()) return r.Read() ? r.GetValue(0) : null;
        }

        public new SqlDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }

        public new SqlDataReader ExecuteReader(CommandBehavior behavior)
        {
            SqliteCommand c = Uruchom(out Wykonanie w);
            SqlConnection doZamkniecia = (behavior & CommandBehavior.CloseConnection) != 0 ? polaczenie : null;
            return c != null ? new SqlDataReader(c.ExecuteReader(), true, doZamkniecia, -1) : w.Czytnik(doZamkniecia);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }

        // Runs the command. One plain statement is not run here but returned as an SQLite command, which the caller
        // runs (and streams); otherwise null, and w holds the result sets and the count of changed rows.
        private SqliteCommand Uruchom(out Wykonanie w)
        {
            if (polaczenie == null) throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            w = new Wykonanie(polaczenie.Wewnetrzne, transakcja?.Wewnetrzna);
            var argumenty = new List<KeyValuePair<string, object>>();
            foreach (SqlParameter p in parametry)
            {
                argumenty.Add(new KeyValuePair<string, object>("@" + SqlParameterCollection.Nazwa(p.ParameterName), p.WartoscSqlite()));
                w.Ustaw(argumenty[argumenty.Count - 1].Key, argumenty[argumenty.Count - 1].Value, null);
            }
            if (CommandType == CommandType.StoredProcedure)
            {
                w.Procedura(tekst, argumenty);
                return null;
            }
            Maska maska = Maska.Zrob(tekst);
            List<Instr> lista = Parser.Parsuj(maska.Tekst);
            if (lista.Count == 1 && lista[0].Rodzaj == "sql" && !TSql.PrzypisanieWSelect(lista[0].Tekst)) return w.Polecenie(maska, lista[0].Tekst);
            w.Wykonaj(maska, lista);
            return null;
        }
    }
}
