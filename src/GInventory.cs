/*
 * Runs inventory document workflows: request, issuance, return, item revaluation, stock transfer,
 * item adjustment, physical count, manual allocation, forecast and two ribbon actions. Each public
 * static method takes a GearsParameter, appends one message line per missing required field, and
 * returns early if any were found. Otherwise it builds an EXECUTE statement with the values
 * inlined as quoted literals after SqlText doubles their apostrophes, runs it through RetriveData2
 * on gp._Connection, and appends message text from the returned rows. An empty returned string
 * means there is nothing to report. Each Submit method calls its matching Validate first and runs
 * its submit procedure only if that returns empty; Post methods run a GL entry procedure without
 * calling Validate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GearsLibrary;
using static GearsLibrary.Gears;

namespace GearsInventory
{
    /// <summary>
    /// Every member is static, so callers use the class directly and pass all per-call data in a
    /// GearsParameter; the methods keep no state between calls.
    /// </summary>
    public class GInventory
    {
        
        /// <summary>
        /// Public, static and writable by any caller, with no initializer, so it holds null until
        /// something assigns it; ConnectionString below hands back whatever was last stored.
        /// </summary>
        public static string _connectionString;
        public static string ConnectionString()
        {
            return _connectionString;
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted T-SQL literal by doubling each
        /// apostrophe, so O'Neil becomes O''Neil and the quote cannot end the literal early. A null
        /// input returns null, and when that null is concatenated into a statement C# treats it as
        /// empty text, which yields ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Material Request
        
        /// <summary>
        /// Checks that the document number and transaction type are present, then asks
        /// sp_validate_Request for problems. An empty return means the request passed;
        /// Request_Submit relies on this to decide whether to go on.
        /// </summary>
        public static string Request_Validate(GearsParameter gp)
        {
            string strMsg = "";

            // Both checks run before anything returns, so a caller missing both fields gets two
            // lines at once, one for DocNumber and one for Transtype.
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if(!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // With DocNo RQ-7 and TransType T the text is EXECUTE sp_validate_Request
                    // 'RQ-7','T'. Both values go through SqlText because they are placed between
                    // single quotes.
                    string _sql = "EXECUTE sp_validate_Request '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    // The returned table is read by row and by a column named Msg, so the
                    // procedure's result set must have that column.
                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        // Each row's Msg text becomes one line of the result, in the order the
                        // rows come back.
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits a request in three stages: local parameter checks, then Request_Validate, then
        /// sp_submit_Request. Each stage runs only if the previous one produced no text, so the
        /// caller gets the first failing stage's messages or the submit procedure's own output.
        /// </summary>
        public static string Request_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            // Only zero is rejected here; the message asks for 1 or -1, but any other non-zero
            // value passes this check and reaches the procedure.
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Validation runs only after the local checks pass, and its text replaces the
                    // empty strMsg, so a non-empty result here stops the submit procedure from
                    // running.
                    strMsg = Request_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // The factor is concatenated inside quotes, so DocNo RQ-7, user u1, factor -1
                    // and type T give EXECUTE sp_submit_Request 'RQ-7','u1','-1','T'. The factor
                    // is not passed through SqlText because it is a number rather than free text.
                    string _sql = "EXECUTE sp_submit_Request '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        // Submit output is gathered the same way as validation output, one line
                        // per row from the Msg column.
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts a request to the general ledger through sp_GLEntryRequest. It needs a table name
        /// as well as the submit fields, and it does not call Request_Validate or Request_Submit,
        /// so any ordering between submit and post is left to the caller or the procedure.
        /// </summary>
        public static string Request_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            // The table name is required only by the Post methods and is passed to the procedure
            // as a quoted string literal.
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Unlike the submit statements, the factor comes last and unquoted: DocNo
                    // RQ-7, user u1, table T1, type T and factor 1 give EXECUTE sp_GLEntryRequest
                    // 'RQ-7','u1','T1','T',1.
                    string _sql = "EXECUTE sp_GLEntryRequest '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    // Here any returned row counts, and the text is read from the first column by
                    // position instead of a column named Msg.
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // A DBNull first column turns into an empty string through ToString,
                            // so that row adds only a newline. Any returned row therefore makes
                            // the result non-empty, even when its first column is blank.
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        /// <summary>
        /// Authorizes a request through sp_Authorize. It needs document number, user and
        /// transaction type, but no factor, and it does not call Request_Validate first.
        /// </summary>
        public static string Request_Authorize(GearsParameter gp)
        {
                string strMsg = "";
                if (string.IsNullOrEmpty(gp._DocNo))
                    strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
                if (string.IsNullOrEmpty(gp._UserId))
                    strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
                if (string.IsNullOrEmpty(gp._TransType))
                    strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
                if (!string.IsNullOrEmpty(strMsg))
                {
                    return strMsg;
                }
                else
                {
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // DocNo RQ-7, user u1 and type T give EXECUTE sp_Authorize
                        // 'RQ-7','u1','T'; all three values are escaped with SqlText.
                        string _sql = "EXECUTE sp_Authorize '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._TransType) + "'";


                        DataTable dtTable = RetriveData2(_sql, gp._Connection);
                        if (dtTable.Rows.Count > 1)
                        {
                            foreach (DataRow row in dtTable.Rows)
                            {
                                // As in the Validate and Submit methods, each row's Msg column
                                // becomes one line of the returned text.
                                strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                            }

                        }
                    }

                    return strMsg;
                }
        }
        /// <summary>
        /// Final authorization step using sp_Authorize_Final, with the same inputs and message
        /// handling as Request_Authorize. This class does not make it depend on Request_Authorize;
        /// any order between the two is left to the caller or the procedure.
        /// </summary>
        public static string Request_AuthorizeFinal(GearsParameter gp)
        {
                string strMsg = "";
                if (string.IsNullOrEmpty(gp._DocNo))
                    strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
                if (string.IsNullOrEmpty(gp._UserId))
                    strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
                if (string.IsNullOrEmpty(gp._TransType))
                    strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
                // Returns as soon as a field is missing and builds the statement directly below
                // without an else block; the result is the same as in the other methods.
                if (!string.IsNullOrEmpty(strMsg))
                    return strMsg;
                // DocNo RQ-7, user u1 and type T produce EXECUTE sp_Authorize_Final
                // 'RQ-7','u1','T'.
                string _sql = "EXECUTE sp_Authorize_Final '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._TransType) + "'";


                DataTable dtTable = RetriveData2(_sql, gp._Connection);
                if (dtTable.Rows.Count > 1)
                {
                    foreach (DataRow row in dtTable.Rows)
                    {
                        strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                    }

                }

               return strMsg;
           

        }
        #endregion

        #region Material Issuance
        
        /// <summary>
        /// Issuance counterpart of Request_Validate: it checks document number and transaction type
        /// and calls sp_validate_Issuance, and an empty result lets Issuance_Submit continue.
        /// </summary>
        public static string Issuance_Validate(GearsParameter gp)
        {
            string strMsg = "";

            // Every missing field adds its own line before the early return, so the caller sees
            // all of them together.
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo IS-3 and type T produce EXECUTE sp_validate_Issuance 'IS-3','T'.
                    string _sql = "EXECUTE sp_validate_Issuance '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // The Msg column must exist in the returned rows; each row becomes one
                            // line.
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits an issuance: local field checks, then Issuance_Validate, then
        /// sp_submit_Issuance, with each stage gated on the previous one returning empty text.
        /// </summary>
        public static string Issuance_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            // A factor of zero is the only value refused here; negative and positive values are
            // both passed on.
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // A non-empty validation result is returned unchanged and the submit procedure
                    // is skipped.
                    strMsg = Issuance_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // The quoted factor sits third, so IS-3, u1, factor 1 and type T give EXECUTE
                    // sp_submit_Issuance 'IS-3','u1','1','T'.
                    string _sql = "EXECUTE sp_submit_Issuance '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts an issuance through sp_GLEntryIssuance, with a table name added to the submit
        /// inputs; like the other Post methods it does not call Validate or Submit.
        /// </summary>
        public static string Issuance_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // The factor is appended unquoted as the last argument, so a factor of -1 ends
                    // the statement with ,-1.
                    string _sql = "EXECUTE sp_GLEntryIssuance '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    // Any returned row adds a line from its first column, so even a row with a
                    // blank first column makes the result non-empty.
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        #endregion

        #region Material Return
        
        /// <summary>
        /// Return counterpart of the validate step, calling sp_validate_Return with the escaped
        /// document number and transaction type. Return_Submit treats an empty string from here as
        /// success.
        /// </summary>
        public static string Return_Validate(GearsParameter gp)
        {
            string strMsg = "";

            // Missing fields produce the same message lines as the other Validate methods, and
            // nothing is sent to the database while any are present.
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo RT-2 and type T give EXECUTE sp_validate_Return 'RT-2','T'.
                    string _sql = "EXECUTE sp_validate_Return '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits a return in the same three gated stages as the other Submit methods, ending with
        /// sp_submit_Return.
        /// </summary>
        public static string Return_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            // Only a zero factor adds a message at this step.
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Runs Return_Validate, which checks document number and transaction type
                    // again before it calls the database.
                    strMsg = Return_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // RT-2, u1, factor -1 and type T produce EXECUTE sp_submit_Return
                    // 'RT-2','u1','-1','T'.
                    string _sql = "EXECUTE sp_submit_Return '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts a return through sp_GLEntryReturn; document number, user, transaction type, a
        /// non-zero factor and a table name must all be present.
        /// </summary>
        public static string Return_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // The table name travels as a quoted literal and the factor as a bare number
                    // at the end of the argument list.
                    string _sql = "EXECUTE sp_GLEntryReturn '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // Lines come from the first column of each row; a null there yields an
                            // empty line, not a skipped row.
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        #endregion

        #region Item Revaluation
        
        /// <summary>
        /// Validates an item revaluation document through sp_validate_InvItemRevaluation, requiring
        /// document number and transaction type first.
        /// </summary>
        public static string ItemRevaluation_Validate(GearsParameter gp)
        {
            string strMsg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo RV-1 and type T produce EXECUTE sp_validate_InvItemRevaluation
                    // 'RV-1','T'.
                    string _sql = "EXECUTE sp_validate_InvItemRevaluation '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits an item revaluation: parameter checks, then ItemRevaluation_Validate, then
        /// sp_submit_InvItemRevaluation, each running only if the previous step left strMsg empty.
        /// </summary>
        public static string ItemRevaluation_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Validation text, if any, becomes the return value and the submit procedure
                    // is not called.
                    strMsg = ItemRevaluation_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // The factor is quoted here as in every submit statement, for example '1'
                    // between the user and the transaction type.
                    string _sql = "EXECUTE sp_submit_InvItemRevaluation '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts an item revaluation through sp_GLEntryInvItemRevaluation, with the same required
        /// fields and result handling as the other Post methods.
        /// </summary>
        public static string ItemRevaluation_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // RV-1, u1, table T1, type T and factor 1 give EXECUTE
                    // sp_GLEntryInvItemRevaluation 'RV-1','u1','T1','T',1.
                    string _sql = "EXECUTE sp_GLEntryInvItemRevaluation '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // Every row contributes its first column plus a newline, so an empty
                            // result means the procedure returned no rows.
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        #endregion

        #region Stock Transfer
        
        /// <summary>
        /// Validates a stock transfer with sp_validate_StockTransfer after checking that document
        /// number and transaction type are present.
        /// </summary>
        public static string StockTransfer_Validate(GearsParameter gp)
        {
            string strMsg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo ST-9 and type T produce EXECUTE sp_validate_StockTransfer 'ST-9','T'.
                    string _sql = "EXECUTE sp_validate_StockTransfer '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits a stock transfer in three gated stages that end with sp_submit_StockTransfer;
        /// the first stage that yields text decides the result.
        /// </summary>
        public static string StockTransfer_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            // A zero factor is the only value refused here.
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // StockTransfer_Validate checks document number and transaction type a second
                    // time, so its messages match the validate-only path.
                    strMsg = StockTransfer_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // ST-9, u1, factor 1 and type T give EXECUTE sp_submit_StockTransfer
                    // 'ST-9','u1','1','T'.
                    string _sql = "EXECUTE sp_submit_StockTransfer '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts a stock transfer through sp_GLEntryStockTransfer, requiring a table name in
        /// addition to the submit inputs.
        /// </summary>
        public static string StockTransfer_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // The factor follows the last quoted argument without quotes, so -1 makes the
                    // statement end with 'T',-1.
                    string _sql = "EXECUTE sp_GLEntryStockTransfer '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // Text comes from the first column by position, so the name of that
                            // column does not matter here.
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        #endregion

        #region Item Adjustment
        
        /// <summary>
        /// Validates an item adjustment with sp_validate_InventoryAdjustment; the method's name and
        /// the procedure's name differ, so searching for one will not find the other.
        /// </summary>
        public static string ItemAdjustment_Validate(GearsParameter gp)
        {
            string strMsg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo AD-4 and type T produce EXECUTE sp_validate_InventoryAdjustment
                    // 'AD-4','T'.
                    string _sql = "EXECUTE sp_validate_InventoryAdjustment '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits an item adjustment: parameter checks, ItemAdjustment_Validate, then
        /// sp_submit_InventoryAdjustment, each stage gated on empty text from the one before.
        /// </summary>
        public static string ItemAdjustment_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Returned validation text stops the flow and is what the caller receives.
                    strMsg = ItemAdjustment_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // AD-4, u1, factor -1 and type T give EXECUTE sp_submit_InventoryAdjustment
                    // 'AD-4','u1','-1','T'.
                    string _sql = "EXECUTE sp_submit_InventoryAdjustment '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts an item adjustment through sp_GLEntryInventoryAdjustment, with the same required
        /// fields and first-column reading as the other Post methods.
        /// </summary>
        public static string ItemAdjustment_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Text fields pass through SqlText and sit in quotes; the factor is appended
                    // last as a bare value.
                    string _sql = "EXECUTE sp_GLEntryInventoryAdjustment '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        #endregion

        #region Physical Count
        
        /// <summary>
        /// Validates a physical count document through sp_validate_InvPhysicalCount once document
        /// number and transaction type are present.
        /// </summary>
        public static string PhysicalCount_Validate(GearsParameter gp)
        {
            string strMsg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo PC-5 and type T produce EXECUTE sp_validate_InvPhysicalCount
                    // 'PC-5','T'.
                    string _sql = "EXECUTE sp_validate_InvPhysicalCount '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits a physical count in the usual three gated stages, ending with
        /// sp_submit_InvPhysicalCount.
        /// </summary>
        public static string PhysicalCount_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // A failing PhysicalCount_Validate result is returned unchanged and the submit
                    // procedure is skipped.
                    strMsg = PhysicalCount_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // PC-5, u1, factor 1 and type T give EXECUTE sp_submit_InvPhysicalCount
                    // 'PC-5','u1','1','T'.
                    string _sql = "EXECUTE sp_submit_InvPhysicalCount '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts a physical count through sp_GLEntryInvPhysicalCount; table name and a non-zero
        /// factor are required as in the other Post methods.
        /// </summary>
        public static string PhysicalCount_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // PC-5, u1, table T1, type T and factor 1 produce EXECUTE
                    // sp_GLEntryInvPhysicalCount 'PC-5','u1','T1','T',1.
                    string _sql = "EXECUTE sp_GLEntryInvPhysicalCount '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Calls sp_generate_PCVariance for a physical count document. It needs only document
        /// number and user, with no transaction type or factor, and runs no validation step first.
        /// </summary>
        public static string PhysicalCount_GenVariance(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                
                if (string.IsNullOrEmpty(strMsg))
                {
                    // PC-5 and u1 give EXECUTE sp_generate_PCVariance 'PC-5','u1'.
                    string _sql = "EXECUTE sp_generate_PCVariance '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Calls sp_update_PCIsFinal with document number, user and factor; transaction type is
        /// neither checked nor sent.
        /// </summary>
        public static string PhysicalCount_IsFinal(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            // As elsewhere, only zero is refused, so the caller chooses which non-zero value is
            // sent to the procedure.
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                
                if (string.IsNullOrEmpty(strMsg))
                {
                    // The factor follows a comma and a space without quotes, so PC-5, u1 and
                    // factor -1 give EXECUTE sp_update_PCIsFinal 'PC-5','u1', -1.
                    string _sql = "EXECUTE sp_update_PCIsFinal '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) +"', " + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        #endregion

        #region Manual Allocation
        
        /// <summary>
        /// Validates a manual allocation through sp_validate_ManualAllocation after checking that
        /// document number and transaction type are present.
        /// </summary>
        public static string ManualAllocation_Validate(GearsParameter gp)
        {
            string strMsg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo MA-8 and type T produce EXECUTE sp_validate_ManualAllocation
                    // 'MA-8','T'.
                    string _sql = "EXECUTE sp_validate_ManualAllocation '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits a manual allocation: parameter checks, ManualAllocation_Validate, then
        /// sp_submit_ManualAllocation, each running only if the step before left strMsg empty.
        /// </summary>
        public static string ManualAllocation_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Validation output replaces the empty strMsg, and the check below decides
                    // whether the submit procedure runs.
                    strMsg = ManualAllocation_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // MA-8, u1, factor 1 and type T give EXECUTE sp_submit_ManualAllocation
                    // 'MA-8','u1','1','T'.
                    string _sql = "EXECUTE sp_submit_ManualAllocation '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Posts a manual allocation through sp_GLEntryManualAllocation, requiring all of the
        /// submit inputs plus a table name.
        /// </summary>
        public static string ManualAllocation_Post(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._Table))
                strMsg = strMsg + "Parameter Table Name must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // The argument order is document, user, table, transaction type, then the
                    // unquoted factor, matching the other GL entry calls.
                    string _sql = "EXECUTE sp_GLEntryManualAllocation '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + SqlText(gp._Table) + "','" + SqlText(gp._TransType) + "'," + gp._Factor;


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // A returned row with a null or empty first column still adds a
                            // newline, so the caller gets non-empty text whenever any row comes
                            // back.
                            strMsg = strMsg + (string.IsNullOrEmpty(row[0].ToString()) ? "" : row[0].ToString()) + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        #endregion

        #region Forecast
        /// <summary>
        /// Validates a forecast through sp_validate_Forecast after checking that document number
        /// and transaction type are present.
        /// </summary>
        public static string Forecast_Validate(GearsParameter gp)
        {
            string strMsg = "";

            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter DocNumber must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty! " + Environment.NewLine;
            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {

                    // DocNo FC-6 and type T produce EXECUTE sp_validate_Forecast 'FC-6','T'.
                    string _sql = "EXECUTE sp_validate_Forecast '" + SqlText(gp._DocNo) + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        /// <summary>
        /// Submits a forecast through parameter checks, Forecast_Validate and sp_submit_Forecast;
        /// this region has no Post method.
        /// </summary>
        public static string Forecast_Submit(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // Forecast_Validate's text, if any, is returned unchanged and the submit
                    // procedure is skipped.
                    strMsg = Forecast_Validate(gp);
                }

                if (string.IsNullOrEmpty(strMsg))
                {
                    // FC-6, u1, factor -1 and type T give EXECUTE sp_submit_Forecast
                    // 'FC-6','u1','-1','T'.
                    string _sql = "EXECUTE sp_submit_Forecast '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";


                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        #endregion
        
        #region Auto Create IR
        
       
        /// <summary>
        /// Runs sp_submit_Phy2ItmAdj with the same four inputs and argument layout as the Submit
        /// methods, but without a validate step, so the stored procedure gets the call once the
        /// parameter checks pass.
        /// </summary>
        public static string AutoCreateIA_Ribbon(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._TransType))
                strMsg = strMsg + "Parameter Transtype must not be empty!" + Environment.NewLine;
            // Zero is the only factor value refused; other values are passed on in quotes.
            if (gp._Factor == 0)
                strMsg = strMsg + "Parameter Factor must be 1 or -1 " + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // DocNo PC-5, u1, factor 1 and type T give EXECUTE sp_submit_Phy2ItmAdj
                    // 'PC-5','u1','1','T'.
                    string _sql = "EXECUTE sp_submit_Phy2ItmAdj '" + SqlText(gp._DocNo) + "','" + SqlText(gp._UserId) + "','" + gp._Factor + "','" + SqlText(gp._TransType) + "'";

                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // As in the Submit methods, each row's Msg column becomes one line of
                            // the returned text.
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }

        /// <summary>
        /// Calls sp_AutoItemReval with only document number and user; no transaction type, factor
        /// or validate step is involved.
        /// </summary>
        public static string AutoCreateIR_Ribbon(GearsParameter gp)
        {
            string strMsg = "";
            if (string.IsNullOrEmpty(gp._DocNo))
                strMsg = strMsg + "Parameter Docno must not be empty!" + Environment.NewLine;
            if (string.IsNullOrEmpty(gp._UserId))
                strMsg = strMsg + "Parameter UserID must not be empty!" + Environment.NewLine;

            if (!string.IsNullOrEmpty(strMsg))
            {
                return strMsg;
            }
            else
            {
                if (string.IsNullOrEmpty(strMsg))
                {
                    // string.Format places the escaped values between the quotes, so PC-5 and u1
                    // give EXECUTE sp_AutoItemReval 'PC-5','u1'; a null argument would be
                    // formatted as empty text.
                    string _sql = string.Format("EXECUTE sp_AutoItemReval '{0}','{1}'", SqlText(gp._DocNo), SqlText(gp._UserId));

                    DataTable dtTable = RetriveData2(_sql, gp._Connection);
                    if (dtTable.Rows.Count > 1)
                    {
                        foreach (DataRow row in dtTable.Rows)
                        {
                            // The returned rows need a Msg column, and each row becomes one line
                            // of the result.
                            strMsg = strMsg + row["Msg"].ToString() + Environment.NewLine;
                        }

                    }
                }

                return strMsg;
            }
        }
        #endregion
    }
}
