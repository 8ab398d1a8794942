// Stand-in for the warehouse database: keeps the documents of documents.csv and a stock ledger in
// memory and answers each stored procedure GInventory calls, computed from its arguments and that state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SqlServerStandIn
{
    /// <summary>
    /// The documents and the ledger, and the procedures that read and change them. Each procedure
    /// answers its rows: a refusal is "DocNumber: procedure refused" then one row per reason.
    /// </summary>
    public sealed class Warehouse
    {
        private static readonly string[] _kinds = { "Request", "Issuance", "Return", "InvItemRevaluation", "StockTransfer", "InventoryAdjustment", "InvPhysicalCount", "ManualAllocation", "Forecast" };

        private sealed class Document
        {
            public string TransType;
            public string DocNumber;
            public List<(string Item, decimal Qty)> Lines = new List<(string Item, decimal Qty)>();
            public string SubmittedBy;
            public string AuthorizedBy;
            public string FinalAuthorizedBy;
            public bool Posted;
            public decimal[] Variance;
            public bool CountFinal;
            public bool AdjustmentCreated;
            public bool RevaluationCreated;
        }

        private readonly List<Document> _documents = new List<Document>();
        private readonly List<(string Table, string Item, decimal Qty, string DocNumber)> _ledger = new List<(string Table, string Item, decimal Qty, string DocNumber)>();

        /// <summary>
        /// Reads TransType,DocNumber,ItemCode,Qty lines after a header line, one per document line;
        /// lines starting with # are comments.
        /// </summary>
        public static Warehouse Load(string documentsFile)
        {
            Warehouse warehouse = new Warehouse();
            foreach (string line in File.ReadLines(documentsFile).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Skip(1))
            {
                string[] fields = line.Split(',');
                Document document = warehouse.Find(fields[1], fields[0]);
                if (document == null)
                {
                    document = new Document { TransType = fields[0], DocNumber = fields[1] };
                    warehouse._documents.Add(document);
                }
                document.Lines.Add((fields[2], decimal.Parse(fields[3], CultureInfo.InvariantCulture)));
            }
            return warehouse;
        }

        /// <summary>
        /// Runs a procedure with its arguments in the order GInventory sends them; null for a
        /// procedure that does not exist.
        /// </summary>
        public List<string> Execute(string procedure, List<string> args)
        {
            string Arg(int index) => index < args.Count ? args[index] : "";
            lock (_documents)
            {
                switch (procedure)
                {
                    case "sp_Authorize":
                        return Authorize(procedure, Arg(0), Arg(1), Arg(2), false);
                    case "sp_Authorize_Final":
                        return Authorize(procedure, Arg(0), Arg(1), Arg(2), true);
                    case "sp_generate_PCVariance":
                        return GenerateVariance(procedure, Arg(0));
                    case "sp_update_PCIsFinal":
                        return UpdateIsFinal(procedure, Arg(0), Arg(2));
                    case "sp_submit_Phy2ItmAdj":
                        return CountToAdjustment(procedure, Arg(0), Arg(1), Arg(2), Arg(3));
                    case "sp_AutoItemReval":
                        return AutoItemReval(procedure, Arg(0), Arg(1));
                    case string name when name.StartsWith("sp_validate_") && _kinds.Contains(name.Substring(12)):
                        return Validate(procedure, Arg(0), Arg(1));
                    case string name when name.StartsWith("sp_submit_") && _kinds.Contains(name.Substring(10)):
                        return Submit(procedure, Arg(0), Arg(1), Arg(2), Arg(3));
                    case string name when name.StartsWith("sp_GLEntry") && _kinds.Contains(name.Substring(10)) && name != "sp_GLEntryForecast":
                        return Post(procedure, Arg(0), Arg(2), Arg(3), Arg(4));
                    // A procedure that does not exist gives null here, where SQL Server raises an
                    // error for an unknown stored procedure.
                    default:
                        return null;
                }
            }
        }

        private Document Find(string docNumber, string transType)
        {
            return _documents.FirstOrDefault(d => d.DocNumber == docNumber && (transType == null || d.TransType == transType));
        }

        private static List<string> Refused(string docNumber, string procedure, params string[] reasons)
        {
            List<string> rows = new List<string> { docNumber + ": " + procedure + " refused" };
            rows.AddRange(reasons);
            return rows;
        }

        /// <summary>
        /// Reads a Factor, quoted or not; anything but 1 or -1 counts as 0.
        /// </summary>
        private static int Factor(string value)
        {
            int factor;
            return int.TryParse(value, out factor) && (factor == 1 || factor == -1) ? factor : 0;
        }

        /// <summary>
        /// The reason a procedure with a Factor refuses before it looks at the document's state.
        /// </summary>
        private static string FactorOrMissing(int factor, Document document)
        {
            return factor == 0 ? "Factor must be 1 or -1" : document == null ? "no such document" : null;
        }

        private List<string> Validate(string procedure, string docNumber, string transType)
        {
            Document document = Find(docNumber, transType);
            if (document == null)
            {
                return Refused(docNumber, procedure, "no such document");
            }
            string[] reasons = document.Lines.Select((l, i) => l.Qty == 0 ? "line " + (i + 1) + ": " + l.Item + " has quantity 0" : null).Where(r => r != null).ToArray();
            return reasons.Length > 0 ? Refused(docNumber, procedure, reasons) : new List<string> { docNumber + ": valid" };
        }

        private List<string> Submit(string procedure, string docNumber, string userId, string factorText, string transType)
        {
            Document document = Find(docNumber, transType);
            int factor = Factor(factorText);
            string reason = FactorOrMissing(factor, document)
                ?? (factor == 1 && document.SubmittedBy != null ? "already submitted by " + document.SubmittedBy
                : factor == -1 && document.SubmittedBy == null ? "not submitted"
                : factor == -1 && document.Posted ? "already posted" : null);
            if (reason != null)
            {
                return Refused(docNumber, procedure, reason);
            }
            document.SubmittedBy = factor == 1 ? userId : null;
            return new List<string> { docNumber + (factor == 1 ? ": submitted by " : ": submission cancelled by ") + userId };
        }

        /// <summary>
        /// Factor 1 posts a submitted document, -1 reverses a posted one; each ledger entry written
        /// is answered as a row.
        /// </summary>
        private List<string> Post(string procedure, string docNumber, string table, string transType, string factorText)
        {
            Document document = Find(docNumber, transType);
            int factor = Factor(factorText);
            string reason = FactorOrMissing(factor, document)
                ?? (factor == 1 && document.SubmittedBy == null ? "not submitted"
                : factor == 1 && document.Posted ? "already posted"
                : factor == -1 && !document.Posted ? "not posted" : null);
            if (reason != null)
            {
                return Refused(docNumber, procedure, reason);
            }
            document.Posted = factor == 1;
            List<string> rows = new List<string>();
            foreach ((string item, decimal qty) in document.Lines)
            {
                _ledger.Add((table, item, qty * factor, docNumber));
                rows.Add(table + ": " + item + " " + (qty * factor).ToString(CultureInfo.InvariantCulture));
            }
            return rows;
        }

        private List<string> Authorize(string procedure, string docNumber, string userId, string transType, bool final)
        {
            Document document = Find(docNumber, transType);
            string reason = document == null ? "no such document"
                : !final && document.SubmittedBy == null ? "not submitted"
                : !final && document.AuthorizedBy != null ? "already authorized by " + document.AuthorizedBy
                : final && document.AuthorizedBy == null ? "not authorized"
                : final && document.FinalAuthorizedBy != null ? "already final-authorized by " + document.FinalAuthorizedBy : null;
            if (reason != null)
            {
                return Refused(docNumber, procedure, reason);
            }
            if (final)
            {
                document.FinalAuthorizedBy = userId;
            }
            else
            {
                document.AuthorizedBy = userId;
            }
            return new List<string> { docNumber + (final ? ": final-authorized by " : ": authorized by ") + userId };
        }

        /// <summary>
        /// Variance per line of a count that is not final: counted quantity less the item's stock.
        /// </summary>
        private List<string> GenerateVariance(string procedure, string docNumber)
        {
            Document document = Find(docNumber, null);
            if (document == null || document.CountFinal)
            {
                return Refused(docNumber, procedure, document == null ? "no such document" : "count is final");
            }
            document.Variance = document.Lines.Select(l => l.Qty - _ledger.Where(e => e.Item == l.Item).Sum(e => e.Qty)).ToArray();
            return new List<string> { docNumber + ": variance generated, " + document.Variance.Count(v => v != 0) + " of " + document.Lines.Count + " lines differ" };
        }

        private List<string> UpdateIsFinal(string procedure, string docNumber, string factorText)
        {
            Document document = Find(docNumber, null);
            int factor = Factor(factorText);
            string reason = FactorOrMissing(factor, document)
                ?? (factor == 1 && document.Variance == null ? "variance not generated"
                : factor == 1 && document.CountFinal ? "count is final"
                : factor == -1 && !document.CountFinal ? "count is not final"
                : factor == -1 && document.AdjustmentCreated ? "item adjustment created" : null);
            if (reason != null)
            {
                return Refused(docNumber, procedure, reason);
            }
            document.CountFinal = factor == 1;
            return new List<string> { docNumber + (factor == 1 ? ": count is final" : ": count is no longer final") };
        }

        /// <summary>
        /// Factor 1 creates the item adjustment of a final count from its non-zero variance lines,
        /// -1 removes it.
        /// </summary>
        private List<string> CountToAdjustment(string procedure, string docNumber, string userId, string factorText, string transType)
        {
            Document document = Find(docNumber, transType);
            int factor = Factor(factorText);
            string reason = FactorOrMissing(factor, document)
                ?? (!document.CountFinal ? "count is not final"
                : factor == 1 && document.AdjustmentCreated ? "item adjustment already created"
                : factor == -1 && !document.AdjustmentCreated ? "no item adjustment created" : null);
            if (reason != null)
            {
                return Refused(docNumber, procedure, reason);
            }
            document.AdjustmentCreated = factor == 1;
            return new List<string> { docNumber + (factor == 1 ? ": item adjustment of " + document.Variance.Count(v => v != 0) + " lines created by " : ": item adjustment removed by ") + userId };
        }

        private List<string> AutoItemReval(string procedure, string docNumber, string userId)
        {
            Document document = Find(docNumber, null);
            string reason = document == null ? "no such document" : !document.Posted ? "not posted" : document.RevaluationCreated ? "item revaluation already recorded" : null;
            if (reason != null)
            {
                return Refused(docNumber, procedure, reason);
            }
            document.RevaluationCreated = true;
            return new List<string> { docNumber + ": item revaluation recorded by " + userId };
        }
    }
}
