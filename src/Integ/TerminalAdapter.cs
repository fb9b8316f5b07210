/*
 * Runs purchases and refunds in a modal transaction window and passes receipts, completions and
 * errors back to the point-of-sale program. Construction must finish first: it builds the registry
 * configuration, the file log and the Windsor container that IoC exposes to the windows and
 * presenters. Each event is logged before subscribers see it. Start tells the server to send
 * receipt events only when a receipt handler is attached.
 */
namespace Mivolin.Integ
{
    using System;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using Castle.Core.Logging;
    using Castle.MicroKernel.Registration;
    using Castle.Windsor;
    using Mivolin.Common.Security;
    using Mivolin.Common.Utility;
    using Common.Settings;
    using Domain;
    using Domain.Printing;
    using Domain.RequestManagers;
    using Domain.RequestManagers.Requests;
    using Domain.Utilities;
    using Views;

    /// <summary>
    /// The class that the point-of-sale program creates and calls. Creating it sets the adapter
    /// going: it fills the container, checks the server's certificate and hooks up the COM printer.
    /// </summary>
    [Guid("7C4E2A91-3B6D-4F08-A1C5-92D8E6B0F3A7")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class TerminalAdapter : ITerminalAdapter
    {
        /// <summary>
        /// The same instance is registered in the container, so anything that resolves the provider
        /// shares its state with the adapter.
        /// </summary>
        private readonly IMivolinConfigurationProvider _config;
        private readonly IAPILogger _apiLogger;

        public event ReceiptEventHandler ReceiptReturned;
        public event TransactionEventHandler TransactionCompleted;
        public event ErrorEventHandler ErrorOccurred;

        public TerminalAdapter()
        {
            _config = new RegistryConfigurationProvider();
            string logFile = LogFilePath(_config);
            // The folder is created first because FileMode.Append creates a missing file but not
            // missing folders; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(logFile));

            // FileShare.ReadWrite lets the log upload read the file while the logger keeps it
            // open. RequestManager subclasses are registered under all their interfaces.
            // Presenters are found by the _Presenter suffix and created anew on each resolve. The
            // printer factory runs on every resolve, so a changed printer type applies to the next
            // print. Components without a lifestyle get Windsor's default, which is singleton.
            IoC.Initialise(new WindsorContainer().Register(
                Component.For<IMivolinConfigurationProvider>().Instance(_config),
                Component.For<ILogger>().Instance(new StreamLogger(FileNames.ASSEMBLY_NAME,
                    new FileStream(logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))),
                Component.For<IAPILogger>().ImplementedBy<APILogger>(),
                Classes.FromThisAssembly().BasedOn<RequestManager>().WithServiceAllInterfaces(),
                Classes.FromThisAssembly().Where(type => type.Name.EndsWith("_Presenter")).LifestyleTransient(),
                Component.For<ITransactionPrinter>().UsingFactoryMethod(CreateTransactionPrinter).LifestyleTransient(),
                Component.For<ITransactionPrintManager>().ImplementedBy<TransactionPrintManager>().LifestyleTransient(),
                Component.For<ICOMCaller>().ImplementedBy<COMCaller>(),
                Component.For<ICOMPrinter>().ImplementedBy<COMPrinter>()));

            // This is resolved after registration, so it receives the file logger from the
            // container.
            _apiLogger = IoC.Resolve<IAPILogger>();
            // The callback is process-wide, so CertificateChecker checks every HTTPS request in
            // the process, not only the adapter's.
            ServicePointManager.ServerCertificateValidationCallback = CertificateChecker.ValidateCertificate;
            // This runs last, once the container and logger are ready, and hands the COM printer
            // the finished adapter.
            IoC.Resolve<ICOMPrinter>().HookUp(this);
        }

        /// <summary>
        /// The log file: LogFileLocation, else the log folder beside the adapter.
        /// </summary>
        public static string LogFilePath(IMivolinConfigurationProvider config)
        {
            // Example: with LogFileLocation empty, the path is the application base folder plus
            // the relative log folder and the file name constants; a set value is used as it
            // stands.
            return string.IsNullOrEmpty(config.LogFileLocation)
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FilePaths.LOG_FILE_RELATIVE_FOLDER + FileNames.LOG_FILE_NAME)
                : config.LogFileLocation;
        }

        public void Purchase(long amount, long cashOut)
        {
            // Amounts pass through unchanged in cents, and the IDs are read from the configuration
            // at the moment of the call.
            Start(new StartTransactionRequest(StartTransactionRequest.PURCHASE_TYPE, _config.MerchantID, _config.TerminalID, amount, cashOut));
        }

        public void Refund(long amount)
        {
            Start(new StartTransactionRequest(StartTransactionRequest.REFUND_TYPE, _config.MerchantID, _config.TerminalID, amount));
        }

        public void ShowPreferences()
        {
            // ShowDialog blocks until the preferences window closes, and using disposes it
            // afterwards.
            using (var preferencesForm = new PreferencesForm())
                preferencesForm.ShowDialog();
        }

        private void Start(StartTransactionRequest request)
        {
            // This is checked at each start, so it reflects only the handlers attached at that
            // moment.
            request.IsListeningForReceiptEvents = ReceiptReturned != null;
            _apiLogger.LogRequest(request, true);
            // ShowDialog blocks the caller, so Purchase and Refund return only when the
            // transaction window closes.
            using (var transactionForm = new TransactionForm(this, request))
                transactionForm.ShowDialog();
        }

        internal void OnReceiptReturned(Receipt receipt)
        {
            _apiLogger.LogReceiptEvent(receipt);
            // The null check skips raising when nobody subscribed; an exception from a handler
            // reaches the caller after the event is already logged.
            if (ReceiptReturned != null) ReceiptReturned(receipt);
        }

        internal void OnTransactionCompleted(Transaction transaction)
        {
            _apiLogger.LogCompletedEvent(transaction);
            if (TransactionCompleted != null) TransactionCompleted(transaction);
        }

        internal void OnErrorOccurred(Error error)
        {
            _apiLogger.LogErrorEvent(error);
            if (ErrorOccurred != null) ErrorOccurred(error);
        }

        private ITransactionPrinter CreateTransactionPrinter()
        {
            // Only the exact value Screen gives TransactionPrinterToScreen; Terminal, COM, an
            // empty value or any other value gets TransactionPrinterToVoid.
            if (_config.PrinterType == "Screen")
                return new TransactionPrinterToScreen();
            return new TransactionPrinterToVoid();
        }
    }
}
