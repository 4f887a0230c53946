// Stand-in for AX.Library.LibraryException of the outside library AX.Library, which can't be had.
using System;

namespace AX.Library
{
    /// <summary>
    /// A library can't be found or read.
    /// </summary>
    public class LibraryException : Exception
    {
        public LibraryException(string message)
            : base(message)
        {
        }
    }
}
