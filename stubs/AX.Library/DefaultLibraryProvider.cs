// Stand-in for AX.Library.DefaultLibraryProvider of the outside library AX.Library, which can't be had.
using System;
using System.Collections.Generic;
using System.Linq;
using AX.Languages.Iec.Symbols.V1;

namespace AX.Library
{
    /// <summary>
    /// A library provider that holds its libraries in memory. It is immutable:
    /// <see cref="WithLibrary"/> returns a new provider that holds one more library.
    /// </summary>
    public sealed class DefaultLibraryProvider : ILibraryProvider
    {
        private readonly IReadOnlyList<InMemoryLibrary> libraries;

        private DefaultLibraryProvider(IReadOnlyList<InMemoryLibrary> libraries)
        {
            this.libraries = libraries;
        }

        /// <summary>
        /// A provider without libraries.
        /// </summary>
        public static DefaultLibraryProvider Empty { get; } = new DefaultLibraryProvider(new InMemoryLibrary[0]);

        /// <summary>
        /// Returns a provider that holds the libraries of this one and the library <paramref name="libraryId"/>
        /// with the symbols <paramref name="symbolInfo"/>, depending on <paramref name="dependentLibraries"/>.
        /// A library this provider already holds under the same id is replaced, keeping its place.
        /// </summary>
        public DefaultLibraryProvider WithLibrary(LibraryId libraryId, SymbolInfo symbolInfo, params LibraryId[] dependentLibraries)
        {
            if (libraryId.Name == null)
            {
                throw new ArgumentException("The library id has no name.", nameof(libraryId));
            }

            if (symbolInfo == null)
            {
                throw new ArgumentNullException(nameof(symbolInfo));
            }

            var library = new InMemoryLibrary(libraryId, symbolInfo, new LibraryMetaInfo(dependentLibraries));
            var result = new List<InMemoryLibrary>(this.libraries);
            int index = result.FindIndex(l => l.Id.Equals(libraryId));
            if (index >= 0)
            {
                result[index] = library;
            }
            else
            {
                result.Add(library);
            }

            return new DefaultLibraryProvider(result);
        }

        public IEnumerable<LibraryId> GetLibraryIds()
        {
            return this.libraries.Select(l => l.Id).ToArray();
        }

        /// <summary>
        /// Opens the library with the same name and version. If there is none, a library whose name differs
        /// only in case is taken, and <paramref name="libraryId"/> is set to its id.
        /// </summary>
        public ILibraryReader OpenLibrary(ref LibraryId libraryId)
        {
            var id = libraryId;
            var library = this.libraries.FirstOrDefault(l => l.Id.Equals(id))
                ?? this.libraries.FirstOrDefault(l => StringComparer.OrdinalIgnoreCase.Equals(l.Id.Name, id.Name)
                    && StringComparer.Ordinal.Equals(l.Id.Version, id.Version));
            if (library == null)
            {
                throw new LibraryException($"Library '{libraryId}' not found.");
            }

            libraryId = library.Id;
            return library;
        }

        private sealed class InMemoryLibrary : ILibraryReader
        {
            private readonly SymbolInfo symbolInfo;
            private readonly LibraryMetaInfo metaInfo;

            public InMemoryLibrary(LibraryId id, SymbolInfo symbolInfo, LibraryMetaInfo metaInfo)
            {
                this.Id = id;
                this.symbolInfo = symbolInfo;
                this.metaInfo = metaInfo;
            }

            public LibraryId Id { get; }

            public SymbolInfo GetSymbolInfo() => this.symbolInfo;

            public LibraryMetaInfo GetMetaInfo() => this.metaInfo;
        }
    }
}
