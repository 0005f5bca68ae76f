using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace DokumentLibraryCore
{
    // ---------------------------------------------------------------- Log
    public class Log
    {
        public enum LogLevel { ERROR }
        public static void LogAdd(string text, int level = 0, string s = "", int n = 0) { }
        public static void initLog(bool b1, bool b2, bool showWindow, string appName, int level, PostepOperacji postep) { }
    }
}
