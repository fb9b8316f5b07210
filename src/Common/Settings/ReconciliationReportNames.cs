using System.Linq;

namespace Mivolin.Common.Settings
{
    /// <summary>
    /// Constant with names of possible Reports to download from Reconciliation portal
    /// </summary>
    public class ReconciliationReportNames
    {
        /// <summary>
        /// The names are static, so an instance carries no state.
        /// </summary>
        public ReconciliationReportNames() { }

        public readonly static string SUMMARY = @"Summary"; 
        public readonly static string DETAIL = @"Detail";
    }
}
