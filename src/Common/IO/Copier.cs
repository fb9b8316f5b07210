/*
 * Copies directory trees and selected files between folders, overwriting any existing targets.
 * Both public methods first make the destination end in a separator through
 * AppendDirectorySepartor, so child names can be joined by plain concatenation, and create the
 * destination if it is missing.
 */
namespace Mivolin.Common.IO
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    
	public class Copier : ICopier
	{        
        public void CopyDirectory(string source, string destination)
        {
            destination = AppendDirectorySepartor(destination);

            if (!Directory.Exists(destination))
            {
                Directory.CreateDirectory(destination);
            }
            
            string[] fileSystemEntries = Directory.GetFileSystemEntries(source);
            
            foreach (string entry in fileSystemEntries)
            {
                // Each subfolder recurses with its own name appended to the destination, so the
                // tree is rebuilt level by level.
                if (Directory.Exists(entry))
                    CopyDirectory(entry, destination + Path.GetFileName(entry));
                else
                    File.Copy(entry, destination + Path.GetFileName(entry), true);
            }
        }        

        public void CopyFiles(IList<string> files, string source, string destination)
        {   
            source = AppendDirectorySepartor(source);
            destination = AppendDirectorySepartor(destination);        

            if (!Directory.Exists(destination))
            {
                Directory.CreateDirectory(destination);
            }

            foreach (string fileName in files)
            {
                // Names are relative to source; a name that does not exist there is skipped
                // without an error.
                if (File.Exists(source + fileName))
                {
                    FileInfo fileInfo = new FileInfo(source + fileName);
                    fileInfo.CopyTo(destination + fileName, true);
                }                
            }
        }
        
        private string AppendDirectorySepartor(string directoryPath)
        {
            // An empty path throws IndexOutOfRangeException here; a path already ending in the
            // separator is returned unchanged.
            if (directoryPath[directoryPath.Length - 1] != Path.DirectorySeparatorChar)
                directoryPath += Path.DirectorySeparatorChar;
            return directoryPath;
        }
	}
}
