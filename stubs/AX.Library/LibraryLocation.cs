// Stand-in for AX.Library.LibraryLocation of the outside library AX.Library, which can't be had.
using AX.Text;

namespace AX.Library
{
    /// <summary>
    /// The location of a declaration that comes from a library rather than from a source text.
    /// </summary>
    public sealed class LibraryLocation : Location
    {
        public LibraryLocation(LibraryId libraryId)
        {
            this.LibraryId = libraryId;
        }

        public LibraryId LibraryId { get; }

        public override string ToString() => $"library {this.LibraryId}";
    }
}
