// Stand-in for the ERP host program (not the ERP itself): the Login object that the ERP hands to the library
// (OptimaErp.initLib), with the operator (read from the configuration database's CDN.Operatorzy), the firm and its
// database connection (Properties read by OptimaErp.PolaczSql point at the stand-in ERP database).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace ErpHost
{
    public class Login
    {
        public const string BazaErp = "CDN_Firma", BazaKonfiguracji = "CDN_KNF_Konfiguracja";
        ObiektErp operatorParam;

        public Login(int operatorId = 1, string bazaFirmy = BazaErp, string bazaKonfiguracyjna = BazaKonfiguracji)
        {
            OperatorID = operatorId;
            BazaFirmy = bazaFirmy;
            Firm = new Firma(bazaFirmy);
            Application = new Aplikacja(bazaKonfiguracyjna);
        }

        internal string BazaFirmy { get; }
        public int OperatorID { get; }
        public Firma Firm { get; }
        public Aplikacja Application { get; }

        public Sesja CreateSession() => new Sesja(this);

        public object CreateObject(string progId) => CreateSession().CreateObject(progId);

        /// <summary>Akronim and Nazwisko of the operator, or null when the configuration database has no such operator.</summary>
        public object OperatorParam
        {
            get
            {
                if (operatorParam == null)
                {
                    using (var polaczenie = new SqlConnection(StandInDatabase.ConnectionString(Application.Configuration.Database)))
                    using (var polecenie = new SqlCommand("SELECT Ope_Kod, Ope_Nazwisko FROM CDN.Operatorzy WHERE Ope_OpeID = @id", polaczenie))
                    {
                        polaczenie.Open();
                        polecenie.Parameters.AddWithValue("@id", OperatorID);
                        using (var czytnik = polecenie.ExecuteReader())
                        {
                            if (!czytnik.Read()) return null;
                            operatorParam = new ObiektErp();
                            operatorParam.Wartosci["Akronim"] = czytnik.GetString(0);
                            operatorParam.Wartosci["Nazwisko"] = czytnik.IsDBNull(1) ? null : czytnik.GetString(1);
                        }
                    }
                }
                return operatorParam;
            }
        }

        public class Firma
        {
            internal Firma(string baza)
            {
                Name = baza;
                Connection = new Polaczenie(baza);
            }

            public string Name { get; }
            public Polaczenie Connection { get; }
        }

        public class Aplikacja
        {
            internal Aplikacja(string bazaKonfiguracyjna)
            {
                Configuration = new Konfiguracja { Database = bazaKonfiguracyjna };
            }

            public Konfiguracja Configuration { get; }
        }

        public class Konfiguracja
        {
            public string Database { get; set; }
        }
    }

    /// <summary>The firm's database connection (ADO): Properties, ConnectionString, Execute on the stand-in ERP database.</summary>
    public class Polaczenie
    {
        const string Serwer = "localhost", Uzytkownik = "optima", Haslo = "optima";
        readonly string baza;

        internal Polaczenie(string baza)
        {
            this.baza = baza;
            var wartosci = new Dictionary<int, Wlasciwosc>
            {
                [0] = new Wlasciwosc("Initial Catalog", baza),
                [15] = new Wlasciwosc("Data Source", Serwer),
                [65] = new Wlasciwosc("Integrated Security", ""),
                [66] = new Wlasciwosc("Password", Haslo),
                [68] = new Wlasciwosc("User ID", Uzytkownik),
            };
            Properties = Enumerable.Range(0, 70).Select(i => wartosci.TryGetValue(i, out var w) ? w : new Wlasciwosc("Property" + i, null)).ToList();
        }

        public List<Wlasciwosc> Properties { get; }

        public string ConnectionString => "Provider=SQLOLEDB.1;Data Source=" + Serwer + ";Initial Catalog=" + baza + ";User ID=" + Uzytkownik + ";Password=" + Haslo;

        /// <summary>Runs the SQL on the ERP database; gives the number of rows changed.</summary>
        public int Execute(string sql)
        {
            using (var polaczenie = new SqlConnection(StandInDatabase.ConnectionString(baza)))
            using (var polecenie = new SqlCommand(sql, polaczenie))
            {
                polaczenie.Open();
                // Gives ExecuteNonQuery's count of changed rows. ADO's Connection.Execute returns
                // a Recordset instead, and reports the affected rows through its RecordsAffected
                // argument.
                return polecenie.ExecuteNonQuery();
            }
        }
    }

    public class Wlasciwosc
    {
        public Wlasciwosc(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
