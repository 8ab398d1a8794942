// Example caller of GInventory: runs one of its public methods by name on the given connection
// string and prints the message it returns, or OK when that is empty.
using System;
using System.Linq;
using System.Reflection;
using GearsInventory;
using GearsLibrary;

namespace GearsInventoryExample
{
    /// <summary>
    /// dotnet run --project example -- "connection string" Method [DocNo=…] [UserId=…] [TransType=…] [Factor=…] [Table=…]
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            MethodInfo method = args.Length < 2 ? null : typeof(GInventory).GetMethod(args[1], BindingFlags.Public | BindingFlags.Static, new[] { typeof(GearsParameter) });
            string[][] pairs = args.Skip(2).Select(a => a.Split('=', 2)).ToArray();
            if (method == null || pairs.Any(p => p.Length < 2 || typeof(GearsParameter).GetField("_" + p[0]) == null))
            {
                Console.WriteLine("Usage: dotnet run --project example -- \"<connection string>\" <Method> [DocNo=…] [UserId=…] [TransType=…] [Factor=…] [Table=…]");
                Console.WriteLine("Methods: " + string.Join(", ", typeof(GInventory).GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly).Where(m => m.GetParameters().Length == 1).Select(m => m.Name)));
                return 1;
            }

            GInventory._connectionString = args[0];
            GearsParameter gp = new GearsParameter { _Connection = GInventory.ConnectionString() };
            foreach (string[] pair in pairs)
            {
                FieldInfo field = typeof(GearsParameter).GetField("_" + pair[0]);
                field.SetValue(gp, field.FieldType == typeof(int) ? int.Parse(pair[1]) : pair[1]);
            }
            string strMsg = (string)method.Invoke(null, new object[] { gp });
            Console.WriteLine(string.IsNullOrEmpty(strMsg) ? "OK" : strMsg.TrimEnd());
            return 0;
        }
    }
}
