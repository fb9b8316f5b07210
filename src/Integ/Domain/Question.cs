using System.Collections.Generic;

namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// A question the terminal asks, with the answers it takes.
    /// </summary>
    public class Question
    {
        public Question(string text, List<string> options)
        {
            Text = text;
            Options = options;
        }

        public string Text { get; private set; }
        public List<string> Options { get; private set; }
    }
}
