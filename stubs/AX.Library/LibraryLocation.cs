// Stand-in for AX.Library.LibraryLocation of the outside library AX.Library, which can't be had.
using AX.Text;

namespace AX.Library
{
    /// <summary>
    /// The location of a declaration that comes from a library rather than from a source text.
    /// Two library locations are equal if they name the same library.
    /// </summary>
    public sealed class LibraryLocation : Location
    {
        public LibraryLocation(LibraryId libraryId)
        {
            this.LibraryId = libraryId;
        }

        public LibraryId LibraryId { get; }

        public override bool IsInSource => false;

        public override bool Equals(object obj) => obj is LibraryLocation other && other.LibraryId.Equals(this.LibraryId);

        public override int GetHashCode() => this.LibraryId.GetHashCode();

        public override string ToString() => $"library {this.LibraryId}";
    }
}
