// Stand-in for AX.Library.ILibraryProvider of the outside library AX.Library, which can't be had.
using System.Collections.Generic;

namespace AX.Library
{
    /// <summary>
    /// Hands out the libraries a compilation references.
    /// </summary>
    public interface ILibraryProvider
    {
        /// <summary>
        /// The ids of the libraries the provider holds, in the order they were given to it.
        /// </summary>
        IEnumerable<LibraryId> GetLibraryIds();

        /// <summary>
        /// Opens the library named by <paramref name="libraryId"/>. The provider may normalise the id;
        /// on return it holds the id of the library that was opened.
        /// </summary>
        /// <exception cref="LibraryException">The provider holds no such library.</exception>
        ILibraryReader OpenLibrary(ref LibraryId libraryId);
    }
}
