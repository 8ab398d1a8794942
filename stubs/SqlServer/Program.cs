// Stand-in for SQL Server: starts the TDS server of TdsServer.cs on 127.0.0.1 so that GInventory
// can run its procedures here, where no SQL Server can be had.
using System;
using System.IO;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Start: dotnet run --project stubs/SqlServer -- [port] [documents file]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
            string documentsFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "documents.csv");
            using (TdsServer server = TdsServer.Start(port, documentsFile))
            {
                Console.WriteLine("Stand-in SQL Server listening on 127.0.0.1," + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
