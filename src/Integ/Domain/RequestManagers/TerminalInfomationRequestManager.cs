/*
 * Fetches the terminal's details with a GET on the server's base path. It copies the name,
 * merchant-id and terminal-id attributes of the root element into a TerminalInformationResponse.
 */
namespace Mivolin.Integ.Domain.RequestManagers
{
    using Requests;
    using Responses;
    using Utilities;

    public class TerminalInfomationRequestManager : RequestManager, ITerminalInfomationRequestManager
    {
        public TerminalInfomationRequestManager(IMivolinConfigurationProvider config) : base(config) { }

        protected override Response SendRequest(Request request)
        {
            // The GET sends a null body, and any missing attribute comes back as an empty string.
            var terminal = Send("GET", string.Empty, null).DocumentElement;
            return new TerminalInformationResponse
            {
                TerminalName = terminal.GetAttribute("name"),
                MerchantID = terminal.GetAttribute("merchant-id"),
                TerminalID = terminal.GetAttribute("terminal-id")
            };
        }
    }
}
