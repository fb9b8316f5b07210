namespace Mivolin.Integ.Presenters
{
    using System;
    using System.ComponentModel;
    using Domain.RequestManagers;
    using Domain.RequestManagers.Responses;
    using Domain.Utilities;

    /// <summary>
    /// Presenter for pairing with and verifying the terminal.
    /// </summary>
    public class Pairing_Presenter
    {
        private readonly IMivolinConfigurationProvider _config;
        private readonly IPairingRequestManager _pairingManager;
        private readonly ITerminalInfomationRequestManager _terminalInformationManager;
        private readonly IPairing_View _view;
        private BackgroundWorker _bgwPairing;
        private BackgroundWorker _bgwTerminalInformation;

        /// <summary>
        /// Initializes a new instance of the <see cref="Pairing_Presenter"/> class.
        /// </summary>
        // .ctor for castle windsor (used in unit tests)
        public Pairing_Presenter(IPairing_View view, IPairingRequestManager pairingManager, ITerminalInfomationRequestManager terminalInformationManager, IMivolinConfigurationProvider config)
        {
            _view = view;
            _pairingManager = pairingManager;
            _terminalInformationManager = terminalInformationManager;
            _config = config;
        }

        /// <summary>
        /// Starts the pairing process by doing a web request to get a pairing key.
        /// </summary>
        public void StartPairingProcess()
        {
            _view.ShowPairingScreen();
            _view.StartTimer(); //start timing

            //run in background
            _bgwPairing = new BackgroundWorker();
            // DoWork runs the request manager on a thread-pool thread. PairingComplete is raised
            // through the synchronization context that was current when RunWorkerAsync was called,
            // which on the UI thread lets it touch the view.
            _bgwPairing.DoWork += _pairingManager.InitiateRequest;
            _bgwPairing.RunWorkerCompleted += PairingComplete;
            _bgwPairing.RunWorkerAsync();
        }

        /// <summary>
        /// Pairings the process complete.
        /// This gets the pairing key and assign it to the config.
        /// </summary>
        public void PairingComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                PairingReceievedServerError(e.Error.Message);
                return;
            }

            // On a null result the timer keeps running and the pairing screen stays open.
            if (e.Result == null) return;

            //Handle server errors
            var result = (Response)e.Result;
            if (result.ErrorOccurred)
                PairingReceievedServerError(result.Error.ErrorMessage);
            else
            {
                // A result without an error is expected to be a PairingResponse. Any other
                // Response type makes this cast throw.
                var pairingResponse = (PairingResponse)result;
                // Store the key before closing the form, so the preferences dialog finds a key
                // when pairing returns.
                _config.TerminalKey = pairingResponse.Key;
                _view.CloseForm();
            }

        }


        /// <summary>
        /// Pairings the received server error.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public void PairingReceievedServerError(string errorMessage)
        {
            _view.StopTimer(); //stop timing
            _view.ShowPairingError(errorMessage);
        }
        

        /// <summary>
        /// Start the terminal verification process. Passes the results of the request
        /// back to the UI so it can be displayed for user verification.
        /// </summary>
        public void StartVerificationProcess()
        {
            _view.ShowVerifyScreen();

            // A new worker is created on each call, so an earlier request that is still running is
            // not cancelled. It will still report to VerificationComplete when it finishes.
            _bgwTerminalInformation = new BackgroundWorker();
            _bgwTerminalInformation.DoWork += _terminalInformationManager.InitiateRequest;
            _bgwTerminalInformation.RunWorkerCompleted += VerificationComplete;
            _bgwTerminalInformation.RunWorkerAsync();
        }


        /// <summary>
        /// Verifications the receieved server error.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        public void VerificationReceievedServerError(String errorMessage)
        {
            _view.ShowVerifyError(errorMessage);
        }

        public void VerificationComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                VerificationReceievedServerError(e.Error.Message);
                return;
            }

            // As with pairing, a null result leaves the verify screen showing with no message.
            if (e.Result == null) return;

            //Handle server errors
            var result = (Response)e.Result;
            if (result.ErrorOccurred)
                VerificationReceievedServerError(result.Error.ErrorMessage);
            else
            {
                // A result without an error is expected to be a TerminalInformationResponse. Any
                // other type makes this cast throw.
                var terminalInformation = (TerminalInformationResponse)result;
                _view.TerminalKeyVerified(terminalInformation.TerminalName, terminalInformation.MerchantID,
                                          terminalInformation.TerminalID);
            }
        }
    }
}
