using System;
using System.Collections.Generic;
using exnLib;

namespace mum
{
    public static class mumUtils
    {
        public static void DeleteTempPath() { throw new NotImplementedException(); }
    }

    public class mumServer
    {
        public string ServerName { get; set; }
        public string Authentication { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
    }

    public static class mumServers
    {
        public static IEnumerable<mumServer> MumServers { get { throw new NotImplementedException(); } }
        public static mumServer GetServer(string name) { throw new NotImplementedException(); }
    }

    public class mumImportWBS
    {
        public mumImportWBS(IProjectDomainExt proj) { }
        public int Execute(bool isImport) { throw new NotImplementedException(); }
    }

    public class mumExport
    {
        public mumExport(IProjectDomainExt proj) { }
        public void Execute(exnMsrmnts2d.Msrmnts2dAnalysisV2 analysis) { throw new NotImplementedException(); }
    }
}
