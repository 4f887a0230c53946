// Stand-in for AX.Library.ILibraryReader and its meta info of the outside library AX.Library, which can't be had.
using System.Collections.Generic;
using AX.Languages.Iec.Symbols.V1;

namespace AX.Library
{
    /// <summary>
    /// Reads the content of one opened library.
    /// </summary>
    public interface ILibraryReader
    {
        /// <summary>
        /// The public symbols of the library.
        /// </summary>
        SymbolInfo GetSymbolInfo();

        /// <summary>
        /// Data about the library, such as the libraries it depends on.
        /// </summary>
        LibraryMetaInfo GetMetaInfo();
    }

    /// <summary>
    /// Data about a library besides its symbols.
    /// </summary>
    public sealed class LibraryMetaInfo
    {
        public LibraryMetaInfo(IEnumerable<LibraryId> dependentLibraries)
        {
            this.DependentLibraries = new List<LibraryId>(dependentLibraries ?? new LibraryId[0]).AsReadOnly();
        }

        /// <summary>
        /// The ids of the libraries this library depends on.
        /// </summary>
        public IReadOnlyList<LibraryId> DependentLibraries { get; }
    }
}
