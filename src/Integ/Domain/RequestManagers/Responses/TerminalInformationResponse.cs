/*
 * The terminal's name, merchant ID and terminal ID, as the server reports them.
 */
namespace Mivolin.Integ.Domain.RequestManagers.Responses
{
    public class TerminalInformationResponse : Response
    {
        public string TerminalName { get; set; }
        public string MerchantID { get; set; }
        public string TerminalID { get; set; }
    }
}
