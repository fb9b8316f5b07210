/*
 * Drives a terminal transaction from the UI: starting it, polling the server for updates, sending
 * answers and cancels, and reporting progress and errors to the view. Each server call runs on its
 * own BackgroundWorker with a request manager's InitiateRequest as DoWork, and the matching
 * completed handler chooses the next step. Updates chain themselves: each successful update that
 * is not complete starts another, until the transaction completes, an error needs the user, or
 * StopUpdates sets _updatesStopped. Sending input or a cancel stops updates first and restarts
 * them once the reply is handled. The Transaction setter carries message history and the start
 * error across replaced instances.
 */
using System.ComponentModel;
using System.Threading;
using System;
using Castle.Core.Logging;
using Mivolin.Integ.Domain.Utilities;
using Mivolin.Integ.Domain.RequestManagers;
using Mivolin.Integ.Domain.RequestManagers.Requests;
using Mivolin.Integ.Domain.RequestManagers.Responses;
using Mivolin.Integ.Domain;
using System.Collections.Generic;

namespace Mivolin.Integ.Presenters
{
	using System.Net;

    public class Main_Presenter 
	{		
		readonly IStartTransactionRequestManager _startTransactionManager;		
		readonly IUpdateRequestManager _updateManager;		
		readonly ICancelRequestManager _cancelManager;	
		readonly ISendInputRequestManager _sendInputManager;
		
		readonly IMain_View _view;		
		readonly IMivolinConfigurationProvider _config;

		/// <summary>
		/// Starts as NullLogger, so logging calls work before Logger is assigned.
		/// </summary>
		protected ILogger _logger = NullLogger.Instance;		

		BackgroundWorker _bgwStartTransaction;
		BackgroundWorker _bgwInput;
		BackgroundWorker _bgwUpdate;
		BackgroundWorker _bgwCancel;		

		/// <summary>
		/// Starts as an empty Transaction, so the setter's lock and the ID assignment in
		/// StartTransactionOperation always have an instance to work on.
		/// </summary>
		Transaction _transaction = new Transaction();
		StartTransactionRequest _startTransactionRequest;
		/// <summary>
		/// Receipts are compared by text, so a new Receipt object with the same text is not raised
		/// again.
		/// </summary>
		string _lastReceiptText = string.Empty;

		/// <summary>
		/// Checked at the start of StartUpdate and UpdateComplete; only StopUpdates sets it and
		/// only StartUpdates clears it.
		/// </summary>
		bool _updatesStopped = false;		
		
		public Main_Presenter(IMain_View view,			
			IStartTransactionRequestManager startTransactionManager,
			IUpdateRequestManager updateManager,
			ICancelRequestManager cancelManager,
			ISendInputRequestManager sendInputManager,
			IMivolinConfigurationProvider config)
		{						
			_view = view;		
			_config = config;			
			
			_startTransactionManager = startTransactionManager;
			_updateManager = updateManager;
			_cancelManager = cancelManager;
			_sendInputManager = sendInputManager;			
		}

        /// <summary>
        /// Testing only
        /// </summary>
        [Obsolete("Testing Only")]
        public StartTransactionRequest StartTransactionRequest
        {
            set { _startTransactionRequest = value; }
        }

		public Transaction Transaction
        {
			get { return _transaction; }
            set {
                // Each update replaces the transaction with a new instance, so the terminal
                // messages, custom messages and start error held locally are copied onto it first;
                // without this the history would reset on every poll.
                lock(_transaction)
                {
                    value.MergeTerminalMessages( _transaction.TerminalMessages );
                    value.CustomMessages = _transaction.CustomMessages;
                    value.StartError = _transaction.StartError;
                    _transaction = value;
                }                
            }
		}

		public ILogger Logger
		{
			set { _logger = value; }
		}

        public bool InTestMode
        {
            // True only when the configuration provider's runtime type has exactly this full name.
            get { return _config.GetType().ToString() == "Mivolin.Integ.Domain.Tests.TestConfigurationProvider"; }
        }

		/* StartTransaction */		
		/// <summary>
		/// Prepares and hands the commencing of the transaction flow over to the related 
		/// RequestManager
		/// </summary>
		public void StartTransactionOperation(StartTransactionRequest startTransactionRequest)
		{			
			_view.DisplayStatus("Commencing Transaction ...");

			// The value passed in is overwritten from configuration.
			startTransactionRequest.IntegratedReceipt = IsIntegratedReceipt(startTransactionRequest);
            // Copying the ID lets every later Request built from Transaction refer to the same
            // server transaction.
            Transaction.ID = startTransactionRequest.Transaction.ID;
			// Kept so AddStartingTransactionToMessageHistory can read the type and amounts after
			// the worker finishes.
			_startTransactionRequest = startTransactionRequest;

			_bgwStartTransaction = new BackgroundWorker();
			// InitiateRequest gets the request as e.Argument on a worker thread, and the Response
			// it puts in e.Result reaches StartTransactionCompleted.
			_bgwStartTransaction.DoWork += _startTransactionManager.InitiateRequest;
			_bgwStartTransaction.RunWorkerCompleted += StartTransactionCompleted;
			_bgwStartTransaction.RunWorkerAsync(startTransactionRequest);			
		}

		/// <summary>
		/// The command to start a transaction is not a quick one, so BackgroundWorker 
		/// was used create a new thread for sending the request.
		/// 
		/// After successfully starting the transaction this completion function is used
		/// to hand the transaction flow to the Update mechanism.
		/// </summary>
		public void StartTransactionCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// With neither an error nor a result there is nothing to act on, so the flow stops
			// without starting updates.
			if( e.Error == null && e.Result == null ) return;

			if( e.Error != null )
			{
			    // An exception thrown in DoWork arrives here and is shown as an adapter error
			    // rather than a server error.
			    ReportTTAError( e.Error );
                return;  
			}

            Response responseReceieved = (Response)e.Result;
            
            if (responseReceieved.ErrorOccurred)
                ErrorOccurredDuringStartTransaction(responseReceieved.Error);
            else
                StartTransactionSuccessful();
		}

        private void StartTransactionSuccessful()
        {
            AddStartingTransactionToMessageHistory();                        
            StartUpdate();            
        }

        /// <summary>
        /// A Warning still counts as started: history is written, the error is kept as StartError
        /// and polling begins. Fatal is reported and stops the flow, and any other severity does
        /// nothing.
        /// </summary>
        private void ErrorOccurredDuringStartTransaction(Error error)
        {
            switch (error.Severity)
            {
                case ErrorSeverity.Warning:
                    AddStartingTransactionToMessageHistory();
                    Transaction.StartError = error;
                    StartUpdate();
                    break;
                case ErrorSeverity.Fatal:
                    ReportServerError(error);
                    break;
            }
        }

        private void AddStartingTransactionToMessageHistory()
        {
            // For example, Purchase with 1250 and 500 cents gives "Purchase started - Amount:
            // $12.50, Cashout: $5.00" under a US culture, because "C" uses the current culture.
            if (_startTransactionRequest.TransactionType == StartTransactionRequest.PURCHASE_TYPE)
                Transaction.AddCustomMessage(
                    string.Format("Purchase started - Amount: {0}, Cashout: {1}",
                                  (CentsToDollars(_startTransactionRequest.TransactionAmount)).ToString("C"),
                                  (CentsToDollars(_startTransactionRequest.CashOutAmount)).ToString("C")));
            else
                Transaction.AddCustomMessage(
                    string.Format("Refund started - Amount: {0}",
                                  (CentsToDollars(_startTransactionRequest.TransactionAmount)).ToString("C")));
        }
		
	    public void ReportServerError(Error error)
		{			
			_view.ServerErrorOccured( error );
		}

        public bool IsIntegratedReceipt(StartTransactionRequest startTransactionRequest)
        {
            // The result ignores the argument and depends only on the manager's configuration
            // check.
            return !_startTransactionManager.IsPrintingOnTerminalSetInConfig();
        }

		/// <summary>
		/// This controls the Update waiting procedure.		
		/// 
		/// It creates a new Background worker and then hands
		/// flow of the transaction over to the _updateManager to handle the
		/// waiting procedure.
		/// </summary>
		public void StartUpdate()
		{			
			if (_updatesStopped) return;

			// Each poll wraps the current Transaction in a fresh Request, so it sends the latest
			// merged state.
			Request command = new Request(Transaction);		
		
			_bgwUpdate = new BackgroundWorker();
			// The worker itself is passed instead of the sender, so the manager can see the
			// CancellationPending flag that StopUpdates sets.
			_bgwUpdate.DoWork += delegate( object sender, DoWorkEventArgs e ){ _updateManager.InitiateRequest(_bgwUpdate,e); };
			_bgwUpdate.RunWorkerCompleted += UpdateComplete;
		    // Without this flag, CancelAsync in StopUpdates would throw InvalidOperationException.
		    _bgwUpdate.WorkerSupportsCancellation = true;
			
			_bgwUpdate.RunWorkerAsync(command);					
		}

	    /// <summary>
        /// Called after the Wait is finished.
        /// 
        /// If the transaction is not yet completed it tells the wait
        /// to start once again.
        /// </summary>
		public void UpdateComplete(object sender, RunWorkerCompletedEventArgs e)
		{
            // A poll that finishes after StopUpdates, or that the manager marked cancelled, is
            // dropped here, so it cannot restart the loop.
            if (_updatesStopped || e.Cancelled || (e.Error == null && e.Result == null))
                return;
			
			if(e.Error != null)
			{
                ReportTTAError( e.Error );
                return;
			}

		    Response responseReceieved = (Response)e.Result;

            if (responseReceieved.ErrorOccurred)
            {
                ErrorOccurredDuringUpdate(responseReceieved.Error);
            }
            else
            {
                // After one successful update, StartError is cleared, so a later Gone status is no
                // longer treated as a failed start.
                ClearStartTransactionError();
                // A successful response must be a TransactionResponse; any other type throws
                // InvalidCastException here.
                TransactionResponse transactionResponse = (TransactionResponse)responseReceieved;
                UpdateSuccessful(transactionResponse.Transaction);                            
            }
		}

        private void ClearStartTransactionError()
        {
            Transaction.StartError = null;
        }

        private void ReportTTAError(Exception ex)
        {
            _view.ServerErrorOccured(new Error(string.Format("The Mivolin Terminal Adapter encounted an unexpected error. Please inform Mivolin Immediately. ({0})", ex.Message)));  
        }
		
		private void UpdateSuccessful(Transaction transaction)
		{
            // Resetting the error list on success makes the retry limit count only consecutive
            // failures.
            ClearTransactionErrors();
            // The assignment goes through the setter, so local history is merged into the incoming
            // transaction.
            Transaction = transaction;
            DisplayUpdate( Transaction);

            if( transaction.Completed)
                _view.TransactionComplete();
            else
                StartUpdate();
        }	   

		private void DisplayUpdate(Transaction transaction)
		{
			if (transaction.HasQuestion)
				_view.DisplayQuestion(transaction.Question.Text, transaction.Answers);
            else
				_view.DisplayStatus(transaction.CurrentMessage);
       
			_view.PreviousMessages = transaction.PreviousMessages();
            CheckForNewReceipt(transaction);
		}

        private void ErrorOccurredDuringUpdate(Error error)
        {	
            // While a start warning is recorded, errors are marked as belonging to a transaction
            // that did not start.
            if (Transaction.StartError != null)            
                error.TransactionStarted = false;

		    // HTTP 410 after a start warning is reported as a generic start failure carrying the
		    // start error's status codes, instead of the update error.
		    if (error.HttpStatusCode == HttpStatusCode.Gone && Transaction.StartError != null)
            {
                ReturnStartError();
                return;
            }

		    // The error is added before the severity check, so the retry count includes it.
		    Transaction.UpdateErrorsSinceComplete.Add( error );

			// Any other severity is only recorded, and no further update is started.
			switch (error.Severity)
			{
				case ErrorSeverity.Fatal:
			        ReportServerError( error );
					break;
				case ErrorSeverity.AskRetry:					
					AskAboutRetry(error);
					break;
				case ErrorSeverity.Retry:
				    UpdateIntendsToRetry(error);
					break;
			}
        }

        private void ReturnStartError()
        {
            Error error = new Error("Transaction could not be started", false);
            error.HttpStatusCode = Transaction.StartError.HttpStatusCode;
            error.WebExceptionStatusCode = Transaction.StartError.WebExceptionStatusCode;

            _view.ServerErrorOccured(error);
        }

        private void UpdateIntendsToRetry(Error error)
        {
            // The count includes the current error: the first and second consecutive Retry errors
            // (counts 1 and 2) poll again, and the third (count 3) asks the user instead.
            if( Transaction.UpdateErrorsSinceComplete.Count < 3 )
            {
                string retryingRequestMessage = string.Format(	"Error: {0} - Retrying Request", error.ErrorMessage);

				Transaction.AddCustomMessage( retryingRequestMessage );
                _view.DisplayStatus(retryingRequestMessage);
                _view.PreviousMessages = Transaction.PreviousMessages();
                
                // Sleeps on the thread running the completion handler for the configured delay
                // before polling again.
                Thread.Sleep(_config.MilliSecondsBetweenRetries);
                StartUpdate();
            }
            else
                AskAboutRetry(error);
        }		

		private void AskAboutRetry(Error error)
		{					
            // The message shows the status code, not the error text.
            string askingRetryMessage = string.Format("Error: {0} occured - Asking stop or try again", error.StatusCode);

			Transaction.AddCustomMessage( askingRetryMessage );
			_view.PreviousMessages = Transaction.PreviousMessages();

            // Clearing the list here gives the user three fresh automatic retries after choosing
            // to try again.
            ClearTransactionErrors();

            // No update is started here; polling resumes only through a later StartUpdates call,
            // such as from TryUpdateAgain.
            _view.AskAboutRetry(error);
		}

        private void ClearTransactionErrors()
        {
            Transaction.UpdateErrorsSinceComplete = new List<Error>();
        }		

        /// <summary>
        /// Turns the automatic update off
        /// </summary>
        public void StopUpdates()
		{
            // CancelAsync only requests cancellation, so a poll already running finishes, and
            // UpdateComplete then discards it because of the flag.
            if( _bgwUpdate != null) _bgwUpdate.CancelAsync();
			_logger.InfoFormat("Updates turned off");
			_updatesStopped = true;
		}

        /// <summary>
        /// Turns the automatic update on
        /// </summary>		
        public virtual void StartUpdates()
		{
			_logger.InfoFormat("Updates turned on");
			_updatesStopped = false;
			StartUpdate();
		}

		/*CancelTransaction*/
		/// <summary>
		/// User has clicked cancelTransaction request, now sending it to the
		/// RequestManager to handle.
		/// </summary>
		public void CancelTransactionClicked()
		{
            // Updates stop first, so a poll that completes during the cancel exits early instead
            // of overwriting the status.
            StopUpdates();
            _view.RemoveQuestion();
            _view.DisplayStatus("Sending Cancel ...");

			Request transactionRequest = new Request(Transaction);

			_bgwCancel = new BackgroundWorker();
			_bgwCancel.DoWork += _cancelManager.InitiateRequest;
			_bgwCancel.RunWorkerCompleted += CancelCompleted;
			_bgwCancel.RunWorkerAsync(transactionRequest);
		}

		/// <summary>
		/// Called after the attempt to send a cancel was conducted.
		/// 
		/// If there was an error, it is added to the message history.
		/// In both cases the system proceeds with enabling the cancel 
		/// button and waiting.
		/// </summary>
		public void CancelCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed cancel, whether thrown or reported by the server, is logged and still
            // resumes updates through CancelFinished.
            if (e.Error != null)
            {
                CancelReceievedServerError(e.Error.Message);
                return;
            }

		    // A null result returns without re-enabling the cancel button or restarting updates.
		    if(e.Result == null) return;

            Response responseReceieved = (Response)e.Result;
            if (responseReceieved.ErrorOccurred)
        		CancelReceievedServerError(responseReceieved.Error.ErrorMessage);
		    else
		    {
                Transaction.AddCustomMessage("Cancel was sent");
				CancelFinished();
		    }
		}				
		
		private void CancelReceievedServerError(string errorMessage)
		{	
			Transaction.AddCustomMessage( string.Format( "Could not cancel the request - {0}", errorMessage) );
            CancelFinished();
		}

		private void CancelFinished()
		{
		    _view.HookUpCancelButton();
            StartUpdates();
		}			

		/*SendInput*/
		/// <summary>
		/// User has clicked the answer button, now forwarding the
		/// request to the request manager to take care of.
		/// </summary>
		public void SendInputButtonClicked(string inputText)
		{			
			StopUpdates();
		    ShowServerInputForSendInput(inputText);
            
			SendInputRequest request = new SendInputRequest(Transaction, inputText);
			
			_bgwInput = new BackgroundWorker();
			_bgwInput.DoWork += _sendInputManager.InitiateRequest;
			_bgwInput.RunWorkerCompleted += SendInputCompleted;
			_bgwInput.RunWorkerAsync(request);
		}
					   
		/// <summary>
	    /// The attempt to send an input has completed.
	    /// 
	    /// Now checking to see if an error occured if it did, it reports
	    /// it to the user and allows the user to retry.                    
        /// 
        /// If no error, it proceeds to wait on the server.
        /// </summary>
		public void SendInputCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
            if (e.Error != null)
            {
                SendInputReceievedServerError(e.Error.Message);
                return;
            }

            // A null result leaves updates stopped.
            if (e.Result == null)
                return;

            Response responseReceieved = (Response)e.Result;
            // A server error is logged with its status code, and updates resume so the user sees
            // the question again on the next poll.
            if (responseReceieved.ErrorOccurred)
				SendInputReceievedServerError(responseReceieved.Error.StatusCode);
			else
			{
				Transaction.AddCustomMessage("Answered accepted");
				StartUpdates();
			}
		}

	    private void ShowServerInputForSendInput(string inputText)
	    {
	        _view.DisplayStatus(string.Format("Sending Answer '{0}' ...", inputText));
	    }

        public void SendInputReceievedServerError(string status)
  		{	        
            Transaction.AddCustomMessage(string.Format("Error: Sending answer failed, received error \"{0}\"", status));			
			StartUpdates();
  		}
		
		/// <summary>
		/// The long is converted to float, divided by 100 and rounded to two places: 1250 gives
		/// 12.5. The cents stay exact only up to 16,777,216 cents, the float's whole-number
		/// precision.
		/// </summary>
		public double CentsToDollars(long amount)
		{
			float adjustedAmount = amount;
			adjustedAmount = adjustedAmount/100;

			return Math.Round(adjustedAmount,2);
		}

	    private void CheckForNewReceipt(Transaction transaction)
	    {
	        // A receipt is raised only when its text differs from the last one raised.
	        if (transaction.NewestReceipt != null && transaction.NewestReceipt.Text != _lastReceiptText)
	        {
	            _view.NewReceiptReady(transaction.NewestReceipt);
	            _lastReceiptText = transaction.NewestReceipt.Text;
	        }
	    }

	    /// <summary>
	    /// Only logs; the click has no other effect.
	    /// </summary>
	    public void CancelClickedWhenUnhooked()
		{
			_logger.InfoFormat("Cancel button clicked, but cancel already in progress, disregarded click.");					
		}

		/// <summary>
		/// Adds a history entry and restarts the update loop after the user chooses to retry.
		/// </summary>
		public void TryUpdateAgain()
		{
			_logger.InfoFormat("Try again clicked.");
            Transaction.AddCustomMessage("Trying request again");
			StartUpdates();
		}
    }
}
