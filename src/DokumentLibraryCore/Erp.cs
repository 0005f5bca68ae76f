using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- Erp (base of optimaEdi.OptimaErp)
    public class Erp
    {
        public Erp() { }

        // static state
        public static Erp ERP;                       // Erp.ERP = Program.ERP;  Erp.ERP.LogIn()
        public static SqlConnection conn;            // new SqlCommand(q, Erp.conn); Erp.conn = new SqlConnection(..)
        public static SqlConnection remoteConn;      // Erp.remoteConn = Erp.conn
        public static void PolaczRemoteSql(string serwer, string db, string user, string passwd) { throw new NotImplementedException("#5"); }
        public static void PolaczRemoteSql(dsSchematyImportu.ImportSchematRow schemat) { throw new NotImplementedException("#5"); }

        // instance state (assigned in OptimaErp ctor); declared types = least-derived type known from usage
        public bool Biblioteka;
        public dsDokument dokument;
        public static dsKontrahenci kontrahenci;           // name of base type inferred (dsKontrahenciOpt pattern)
        public dsCrmTask taski;
        public dsCechy cechy;
        public dsPowiadomienia powiadomienia;
        public DokumentLibrary.dsKsiegowosc ksiegowosc;
        public dsKsi ksi;
        public dsDelegacje delegacje;
        public dsPracownicy Pracownicy;
        public dsAttachment zalacznniki;
        public DokumentLibrary.dokForm DocForm;
        public PytajOPlik PytajOPlik;
        public dsWmsDocuments WMS;                   // name of base type inferred (dsWmsDocumentsOptima pattern)

        public SchemaResultList ResultsList;
        public SchemaResultList GetResoultObject() { throw new NotImplementedException("#5"); }

        public virtual void LogIn() { throw new NotImplementedException("#5"); }
        public virtual void LogOut() { throw new NotImplementedException("#5"); }
        public virtual bool PolaczSql() { throw new NotImplementedException("#5"); }
        public virtual OperatorErp getOperator() { throw new NotImplementedException("#5"); }

        public void uruchomSchemat(dsSchematyImportu.ImportSchematRow schemat, DokumentLibrary.dokForm dokForm,
            DokumentLibrary.ImportZdalnyForm importForm, bool b1, bool b2, bool b3, bool b4, string parametr, int objectId = 0)
        { throw new NotImplementedException("#5"); }
        public void uruchomSchematy(string ids) { throw new NotImplementedException("#5"); }
        public void uruchmProcedure(string name, string parms) { throw new NotImplementedException("#5"); }

        public class OperatorErp
        {
            public int Id;
            public string Akronim;
            public string Nazwa;
        }
    }
}
