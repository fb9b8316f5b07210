using System.Collections.Generic;

namespace Mivolin.Common.IO
{
    /// <summary>
    /// Basic entry point for the Mivolin.Common.IO.Copier class.
    /// </summary>
    public interface ICopier
    {
        /// <summary>
        /// This object copies one directory to another.  The destination will be overwritten if it already exists.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        void CopyDirectory(string source, string destination);

        /// <summary>
        /// Copies a series of files from one directory to another.  
        /// </summary>
        /// <param name="files">A collection of file names.</param>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        void CopyFiles(IList<string> files, string source, string destination);
    }
}
