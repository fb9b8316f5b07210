/*
 * Carries the parameters for starting a purchase or refund: type, merchant and terminal
 * identifiers, amounts and receipt flags, all as plain read-write properties. The parameterised
 * constructors also give the inherited transaction a new ID, which Main_Presenter copies onto its
 * own transaction.
 */
using System;

namespace Mivolin.Integ.Domain.RequestManagers.Requests
{					  
    public class StartTransactionRequest : Request
    {
        /// <summary>
        /// Main_Presenter compares TransactionType only with PURCHASE_TYPE; any other value,
        /// including REFUND_TYPE or null, is logged as a refund.
        /// </summary>
        public const string PURCHASE_TYPE = "Purchase";
        public const string REFUND_TYPE = "Refund";

        /// <summary>
        /// Amounts are in cents, since Main_Presenter divides them by 100: 1250 is shown as 12.5
        /// before currency formatting.
        /// </summary>
        private long _cashOutAmount;
        private string _mid;        
        private string _tid;
        private long _transactionAmount;
        private string _transactionType;
        /// <summary>
        /// Defaults to true, but Main_Presenter.StartTransactionOperation overwrites it from
        /// configuration before the request is sent.
        /// </summary>
        private bool _integratedReceipt = true;
        private bool _isListeningForReceiptEvents = false;        
        private bool _merchantInformationSupplied = false;

        /// <summary>
        /// This constructor leaves the transaction ID unassigned and every field at its default.
        /// </summary>
        public StartTransactionRequest() { }

        public StartTransactionRequest(string transactionType, string mid, string tid, long transactionAmount, long cashOutAmount)
        {
            _transactionType = transactionType;
            _mid = mid;            
            _tid = tid;            
            _transactionAmount = transactionAmount;            
            _cashOutAmount = cashOutAmount;

            // The "N" format gives 32 hexadecimal digits with no hyphens.
            _transaction.ID = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Delegates to the full constructor with a cash-out amount of zero.
        /// </summary>
        public StartTransactionRequest(string transactionType, string mid, string tid, long transactionAmount) : this(transactionType, mid, tid, transactionAmount, 0) { }

        public string TransactionType
        {
            get { return _transactionType; }
            set { _transactionType = value; }
        }

        public string Mid
        {
            get { return _mid; }
            set { _mid = value; }
        }

        public string Tid
        {
            get { return _tid; }
            set { _tid = value; }
        }

        public long TransactionAmount
        {
            get { return _transactionAmount; }
            set { _transactionAmount = value; }
        }

        public long CashOutAmount
        {
            get { return _cashOutAmount; }
            set { _cashOutAmount = value; }
        }

        public bool IntegratedReceipt
        {
            get { return _integratedReceipt; }
            set { _integratedReceipt = value; }
        }

        public bool IsListeningForReceiptEvents
        {
            get { return _isListeningForReceiptEvents; }
            set { _isListeningForReceiptEvents = value; }
        }

        public bool MerchantInformationSupplied
        {
            get { return _merchantInformationSupplied; }
            set { _merchantInformationSupplied = value; }
        }
    }
}
