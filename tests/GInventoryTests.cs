using System;
using System.IO;
using GearsInventory;
using GearsLibrary;
using SqlServerStandIn;
using Xunit;

namespace GearsInventory.Tests
{
    /// <summary>
    /// Each test runs GInventory through GearsLibrary and System.Data.SqlClient against its own
    /// stand-in SQL Server, started on a free loopback port with the shipped documents.csv.
    /// </summary>
    public class GInventoryTests : IDisposable
    {
        /// <summary>
        /// Port 0 makes the listener take any free port, and Gp reads that port back through Port.
        /// </summary>
        private readonly TdsServer _server = TdsServer.Start(0, Path.Combine(AppContext.BaseDirectory, "documents.csv"));

        public void Dispose()
        {
            _server.Dispose();
        }

        private GearsParameter Gp(string docNo, string transType, string userId = "ann", int factor = 1)
        {
            // The static connection string is set again on every call because each test instance
            // has its own port. It is set before _Connection is filled from ConnectionString().
            GInventory._connectionString = "Server=127.0.0.1," + _server.Port + ";User Id=sa;Password=x;";
            return new GearsParameter { _DocNo = docNo, _TransType = transType, _UserId = userId, _Factor = factor, _Table = "StockLedger", _Connection = GInventory.ConnectionString() };
        }

        [Fact]
        public void Validate_PassesAGoodDocumentAndReportsZeroQuantityLines()
        {
            Assert.Equal("", GInventory.Request_Validate(Gp("MR-0001", "MR")));
            // A refusal is expected as its header row and then one row per reason, each ended by
            // "\n". Here the only reason is the second line of MR-0002, which has quantity 0.
            Assert.Equal("MR-0002: sp_validate_Request refused\nline 2: WASHER-10 has quantity 0\n", GInventory.Request_Validate(Gp("MR-0002", "MR")));
        }

        [Fact]
        public void Submit_SubmitsOnceAndNeverADocumentThatFailsValidation()
        {
            Assert.Equal("", GInventory.Request_Submit(Gp("MR-0001", "MR")));
            Assert.Equal("MR-0001: sp_submit_Request refused\nalready submitted by ann\n", GInventory.Request_Submit(Gp("MR-0001", "MR")));

            // Submitting MR-0002 is expected to give the validate refusal, and the refused
            // authorize that follows shows the document was left unsubmitted.
            Assert.Equal("MR-0002: sp_validate_Request refused\nline 2: WASHER-10 has quantity 0\n", GInventory.Request_Submit(Gp("MR-0002", "MR")));
            Assert.Equal("MR-0002: sp_Authorize refused\nnot submitted\n", GInventory.Request_Authorize(Gp("MR-0002", "MR")));
        }

        [Fact]
        public void Post_AnswersEachLedgerEntryAndReversesWithFactorMinusOne()
        {
            GInventory.Request_Submit(Gp("MR-0001", "MR"));

            // Each document line gives one ledger row. Factor -1 writes the same lines negated, so
            // BOLT-10 20 comes back as -20.
            Assert.Equal("StockLedger: BOLT-10 20\nStockLedger: NUT-10 40\n", GInventory.Request_Post(Gp("MR-0001", "MR")));
            Assert.Equal("StockLedger: BOLT-10 -20\nStockLedger: NUT-10 -40\n", GInventory.Request_Post(Gp("MR-0001", "MR", factor: -1)));
        }

        [Fact]
        public void Authorize_IsRefusedBeforeSubmit()
        {
            Assert.Equal("MR-0001: sp_Authorize refused\nnot submitted\n", GInventory.Request_Authorize(Gp("MR-0001", "MR")));
            GInventory.Request_Submit(Gp("MR-0001", "MR"));
            Assert.Equal("", GInventory.Request_Authorize(Gp("MR-0001", "MR")));
        }

        [Fact]
        public void AuthorizeFinal_WithoutUserAnswersTheFieldMessageOnlyAndAuthorizesNothing()
        {
            GInventory.Request_Submit(Gp("MR-0001", "MR"));
            GInventory.Request_Authorize(Gp("MR-0001", "MR"));

            // The empty user is expected to give only the field message. The next call by cy still
            // succeeds, so nothing was authorized.
            Assert.Equal("Parameter UserID must not be empty!\n", GInventory.Request_AuthorizeFinal(Gp("MR-0001", "MR", userId: "")));
            Assert.Equal("", GInventory.Request_AuthorizeFinal(Gp("MR-0001", "MR", userId: "cy")));
            // The default user ann is refused, and the reason names cy as the first final
            // authorizer.
            Assert.Equal("MR-0001: sp_Authorize_Final refused\nalready final-authorized by cy\n", GInventory.Request_AuthorizeFinal(Gp("MR-0001", "MR")));
        }

        [Fact]
        public void GenVariance_RunsForACountAndRefusesAMissingOne()
        {
            Assert.Equal("", GInventory.PhysicalCount_GenVariance(Gp("PC-0001", null)));
            Assert.Equal("PC-0009: sp_generate_PCVariance refused\nno such document\n", GInventory.PhysicalCount_GenVariance(Gp("PC-0009", null)));
        }

        [Fact]
        public void IsFinal_NeedsTheVarianceAndEndsIt()
        {
            Assert.Equal("PC-0001: sp_update_PCIsFinal refused\nvariance not generated\n", GInventory.PhysicalCount_IsFinal(Gp("PC-0001", null)));
            GInventory.PhysicalCount_GenVariance(Gp("PC-0001", null));

            Assert.Equal("", GInventory.PhysicalCount_IsFinal(Gp("PC-0001", null)));
            // Once the count is final, a new variance is refused. Factor -1 can still end the
            // final state because no adjustment exists yet.
            Assert.Equal("PC-0001: sp_generate_PCVariance refused\ncount is final\n", GInventory.PhysicalCount_GenVariance(Gp("PC-0001", null)));
            Assert.Equal("", GInventory.PhysicalCount_IsFinal(Gp("PC-0001", null, factor: -1)));
        }

        [Fact]
        public void AutoCreateIA_CreatesTheAdjustmentOfAFinalCountOnly()
        {
            Assert.Equal("PC-0001: sp_submit_Phy2ItmAdj refused\ncount is not final\n", GInventory.AutoCreateIA_Ribbon(Gp("PC-0001", "PC")));
            GInventory.PhysicalCount_GenVariance(Gp("PC-0001", null));
            GInventory.PhysicalCount_IsFinal(Gp("PC-0001", null));

            Assert.Equal("", GInventory.AutoCreateIA_Ribbon(Gp("PC-0001", "PC")));
            // After the adjustment is created, the count can no longer be made non-final.
            Assert.Equal("PC-0001: sp_update_PCIsFinal refused\nitem adjustment created\n", GInventory.PhysicalCount_IsFinal(Gp("PC-0001", null, factor: -1)));
        }

        [Fact]
        public void AutoCreateIR_RecordsTheRevaluationOfAPostedDocumentOnce()
        {
            // Revaluation needs a posted document, so the submit and post come first.
            Assert.Equal("IR-0001: sp_AutoItemReval refused\nnot posted\n", GInventory.AutoCreateIR_Ribbon(Gp("IR-0001", null)));
            GInventory.ItemRevaluation_Submit(Gp("IR-0001", "IR"));
            GInventory.ItemRevaluation_Post(Gp("IR-0001", "IR"));

            Assert.Equal("", GInventory.AutoCreateIR_Ribbon(Gp("IR-0001", null)));
            Assert.Equal("IR-0001: sp_AutoItemReval refused\nitem revaluation already recorded\n", GInventory.AutoCreateIR_Ribbon(Gp("IR-0001", null)));
        }

        /// <summary>
        /// Every other kind through its own procedures: one returned row is "" for validate and
        /// submit, while a post shows even a single ledger row.
        /// </summary>
        [Theory]
        [InlineData("Issuance", "Issuance", "MI-0001", "MI", "StockLedger: BOLT-10 -15\n")]
        [InlineData("Return", "Return", "MRT-0001", "MRT", "StockLedger: NUT-10 4\n")]
        [InlineData("ItemRevaluation", "InvItemRevaluation", "IR-0001", "IR", "StockLedger: BOLT-10 12\n")]
        [InlineData("StockTransfer", "StockTransfer", "ST-0001", "ST", "StockLedger: WASHER-10 30\n")]
        [InlineData("ItemAdjustment", "InventoryAdjustment", "IA-0001", "IA", "StockLedger: NUT-10 -2\n")]
        [InlineData("PhysicalCount", "InvPhysicalCount", "PC-0001", "PC", "StockLedger: BOLT-10 18\nStockLedger: NUT-10 35\n")]
        [InlineData("ManualAllocation", "ManualAllocation", "MA-0001", "MA", "StockLedger: BOLT-10 6\n")]
        [InlineData("Forecast", "Forecast", "FC-0001", "FC", null)]
        public void EachKind_ValidatesSubmitsAndPostsThroughItsOwnProcedures(string kind, string procedure, string docNo, string transType, string posted)
        {
            // Resolves the GInventory method named kind plus job, such as Issuance_Post, by
            // reflection and runs it on a fresh parameter for this row's document.
            Func<string, string> run = job => (string)typeof(GInventory).GetMethod(kind + job).Invoke(null, new object[] { Gp(docNo, transType) });

            Assert.Equal("", run("_Validate"));
            Assert.Equal("", run("_Submit"));
            Assert.Equal(docNo + ": sp_submit_" + procedure + " refused\nalready submitted by ann\n", run("_Submit"));
            if (posted != null)
            {
                Assert.Equal(posted, run("_Post"));
            }
        }

        [Fact]
        public void MissingFields_AreAllReportedAndTheDatabaseIsNeverReached()
        {
            // The server is stopped first, so any call that tried to connect would get no answer.
            // Only field-check messages can match the expected text.
            _server.Dispose();
            // Factor 0 is neither 1 nor -1, and every text field is null.
            GearsParameter gp = Gp(null, null, userId: null, factor: 0);
            gp._Table = null;

            // Each method checks its own set of fields with its own wording, for example DocNumber
            // or Docno, and with or without a trailing space.
            Assert.Equal("Parameter DocNumber must not be empty!\nParameter Transtype must not be empty! \n", GInventory.Request_Validate(gp));
            Assert.Equal("Parameter Docno must not be empty!\nParameter UserID must not be empty!\nParameter Transtype must not be empty!\nParameter Factor must be 1 or -1 \nParameter Table Name must not be empty! \n", GInventory.Request_Post(gp));
            Assert.Equal("Parameter Docno must not be empty!\nParameter UserID must not be empty!\nParameter Transtype must not be empty!\n", GInventory.Request_AuthorizeFinal(gp));
        }

        [Fact]
        public void DocNo_WithAnApostropheReachesTheProcedureIntact()
        {
            Assert.Equal("O'Neil: sp_validate_Request refused\nno such document\n", GInventory.Request_Validate(Gp("O'Neil", "MR")));
        }
    }
}
