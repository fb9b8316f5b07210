/*
 * Tests how server XML becomes a Transaction through TransactionTransformer and how successive
 * updates merge into one message history. Each assignment to Main_Presenter.Transaction merges the
 * new update. Messages added locally keep their place between the terminal messages, as
 * PreviousMessages shows at the end. MergeTerminalMessages is also tested on its own for how a new
 * batch overlaps the stored list.
 */
using System;
using System.Linq;
using System.Xml;
using Mivolin.Integ.Presenters;
using Xunit;

namespace Mivolin.Integ.Domain.Tests
{
    public class TransactionTests
    {
        private static Transaction Read(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return TransactionTransformer.TransformXmlToTransaction(doc);
        }

        [Fact]
        public void UpdatesFromTheServer_MergeIntoTheHistoryThatThePresenterShows()
        {
            // Only the configuration is supplied; the test just reads and assigns Transaction.
            var presenter = new Main_Presenter(null, null, null, null, null, new TestConfigurationProvider());
            presenter.Transaction.AddCustomMessage("Purchase started");
            presenter.Transaction = Read("<transaction id='1' status='IN_PROGRESS'><messages><message text='Present card'/></messages>" +
                                         "<question text='Select account'><option value='Cheque'/><option value='Savings'/></question></transaction>");
            Assert.True(presenter.Transaction.HasQuestion);
            Assert.Equal("Select account", presenter.Transaction.Question.Text);
            Assert.Equal(new[] { "Cheque", "Savings" }, presenter.Transaction.Answers);
            Assert.False(presenter.Transaction.Completed);

            presenter.Transaction.AddCustomMessage("Answered accepted");
            // This update repeats Present card, which still appears once in the history, while the
            // local Answered accepted stays ahead of the new APPROVED.
            presenter.Transaction = Read("<transaction id='1' status='COMPLETE'><messages><message text='Present card'/><message text='APPROVED'/></messages>" +
                                         "<receipts><receipt signature-required='false'>first</receipt><receipt signature-required='true'>second</receipt></receipts>" +
                                         "<result>APPROVED</result><tip-amount>150</tip-amount></transaction>");

            Transaction transaction = presenter.Transaction;
            Assert.False(transaction.HasQuestion);
            Assert.True(transaction.Completed);
            Assert.Equal("APPROVED", transaction.CurrentMessage);
            // With two receipts, NewestReceipt is the last one, "second", whose signature-required
            // flag is true.
            Assert.Equal("second", transaction.NewestReceipt.Text);
            Assert.True(transaction.NewestReceipt.SignatureRequired);
            Assert.Equal(150, transaction.TipAmount);
            Assert.Equal(string.Join(Environment.NewLine, "Purchase started", "Present card", "Answered accepted", "APPROVED"),
                         transaction.PreviousMessages());
        }

        [Fact]
        public void MergeTerminalMessages_CountsAnOverlapOnceAndKeepsRepeats()
        {
            var transaction = new Transaction();
            transaction.TerminalMessages.AddRange(new[] { "Present card", "Cancelled" });
            // A one-entry batch equal to the first stored message adds nothing.
            transaction.MergeTerminalMessages(new[] { "Present card" }.ToList());
            Assert.Equal(new[] { "Present card", "Cancelled" }, transaction.TerminalMessages);

            transaction.TerminalMessages = new[] { "Present card" }.ToList();
            // A stored Present card merged with the batch Present card, Cancelled gives three
            // entries, ending with Present card again.
            transaction.MergeTerminalMessages(new[] { "Present card", "Cancelled" }.ToList());
            Assert.Equal(new[] { "Present card", "Cancelled", "Present card" }, transaction.TerminalMessages);
        }
    }
}
