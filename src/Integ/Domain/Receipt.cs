/*
 * A receipt's text and a flag for whether a signature is required.
 */
namespace Mivolin.Integ.Domain
{
    public class Receipt
    {
        public string Text { get; set; }
        public bool SignatureRequired { get; set; }
    }
}
