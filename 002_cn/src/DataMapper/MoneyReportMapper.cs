using System;
using System.Data;
using LORVORIX.MPE.Domain;

namespace LORVORIX.MPE.DataMapper {
    public class MoneyReportMapper {
        public static DataSet GenerateProfitAndLossReport(int profileId, int accountId, DateTime from, DateTime to) { throw new NotImplementedException(); }
        public static DataSet GenerateTransactionsReport(int profileId, int accountId, DateTime from, DateTime to, int categoryId, LORVORIX.MPE.Domain.Action action, TransactionState state, int limit) { throw new NotImplementedException(); }
    }
}
