using System;
using System.Collections.Generic;
using System.Linq;

namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// A transaction as the integration server last reported it, with the message history that
    /// the adapter keeps across updates.
    /// </summary>
    public class Transaction
    {
        public const string COMPLETE_STATUS = "COMPLETE";

        public Transaction()
        {
            TerminalMessages = new List<string>();
            CustomMessages = new List<KeyValuePair<int, string>>();
            Receipts = new List<Receipt>();
            UpdateErrorsSinceComplete = new List<Error>();
        }

        public string ID { get; set; }
        public string Status { get; set; }
        public Question Question { get; set; }
        public List<string> TerminalMessages { get; set; }
        /// <summary>
        /// The adapter's own messages, each with the number of terminal messages shown before it.
        /// </summary>
        public List<KeyValuePair<int, string>> CustomMessages { get; set; }
        public List<Receipt> Receipts { get; set; }
        public Error StartError { get; set; }
        public List<Error> UpdateErrorsSinceComplete { get; set; }
        public string CardType { get; set; }
        public string AuthorisationCode { get; set; }
        public string EasyclaimTransactionID { get; set; }
        public string ReferenceNumber { get; set; }
        public string Result { get; set; }
        public int TipAmount { get; set; }
        public string TipCompletionReference { get; set; }
        public string CompletionReference { get; set; }
        public string ExtraData { get; set; }

        public bool Completed
        {
            get { return Status == COMPLETE_STATUS; }
        }

        public bool HasQuestion
        {
            get { return Question != null && !string.IsNullOrEmpty(Question.Text); }
        }

        public List<string> Answers
        {
            get { return HasQuestion ? Question.Options : new List<string>(); }
        }

        public string CurrentMessage
        {
            get { return TerminalMessages.Count > 0 ? TerminalMessages[TerminalMessages.Count - 1] : Status; }
        }

        public Receipt NewestReceipt
        {
            get { return Receipts.LastOrDefault(); }
        }

        public void AddCustomMessage(string message)
        {
            CustomMessages.Add(new KeyValuePair<int, string>(TerminalMessages.Count, message));
        }

        /// <summary>
        /// Puts the messages shown before in front of this update's messages. The server may send
        /// the whole history or only its newest part, so the longest overlap is counted once.
        /// </summary>
        public void MergeTerminalMessages(List<string> previousMessages)
        {
            int overlap = Math.Min(previousMessages.Count, TerminalMessages.Count);
            while (overlap > 0 && !previousMessages.Skip(previousMessages.Count - overlap).SequenceEqual(TerminalMessages.Take(overlap)))
                overlap--;

            var merged = new List<string>(previousMessages);
            merged.AddRange(TerminalMessages.Skip(overlap));
            TerminalMessages = merged;
        }

        /// <summary>
        /// The terminal's and the adapter's messages in the order they came, one a line.
        /// </summary>
        public string PreviousMessages()
        {
            var lines = new List<string>(TerminalMessages);
            for (int i = CustomMessages.Count - 1; i >= 0; i--)
                lines.Insert(CustomMessages[i].Key, CustomMessages[i].Value);
            return string.Join(Environment.NewLine, lines);
        }
    }
}
