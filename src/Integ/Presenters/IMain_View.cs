namespace Mivolin.Integ.Presenters
{
    using System.Collections.Generic;
    using Domain;

    /// <summary>
    /// API used with the Form based UI component is using the API. 
    /// API exists because we cannot sub-class (inherit in prog land) the Form based UI
    /// itself to get it to fire COM events (InvokeRequired must be true).
    /// </summary>
    public interface IMain_View
    {
        /// <summary>
        /// Sets the previous messages string, for testing.
        /// </summary>
        /// <value>The previous messages string.</value>
        string PreviousMessages { set; }

        /// <summary>
        /// Servers the error occured.
        /// </summary>
        /// <param name="error">The error.</param>
        void ServerErrorOccured(Error error);

        /// <summary>
        /// Displays the question.
        /// </summary>
        /// <param name="question">The question.</param>
        /// <param name="answers">The answers.</param>
        void DisplayQuestion(string question, List<string> answers);

        /// <summary>
        /// News the receipt ready.
        /// </summary>
        /// <param name="receipt">The receipt.</param>
        void NewReceiptReady(Receipt receipt);

        /// <summary>
        /// Asks the about retry.
        /// </summary>
        /// <param name="error">The error.</param>
        void AskAboutRetry(Error error);

        /// <summary>
        /// Removes the question.
        /// </summary>
        void RemoveQuestion();

        /// <summary>
        /// Transactions the complete.
        /// </summary>
        void TransactionComplete();

        /// <summary>
        /// Displays the status.
        /// </summary>
        /// <param name="statusMessage">The status message.</param>
        void DisplayStatus(string statusMessage);

        /// <summary>
        /// The API's cancel button is hooked up during START_TRANSACTION.
        /// This is expected to result in CancelClicked being called.
        /// </summary>
        void HookUpCancelButton();
    }
}
