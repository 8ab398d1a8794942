namespace GearsLibrary
{
    /// <summary>
    /// The fields a GInventory operation reads: the document, the user, the transaction type, the
    /// ledger table, the Factor (1 or -1) and the connection string the SQL runs against.
    /// </summary>
    public class GearsParameter
    {
        public string _DocNo;
        public string _UserId;
        public string _TransType;
        public string _Table;
        public int _Factor;
        public string _Connection;
    }
}
