// Stand-in for AX.Library.LibraryId of the outside library AX.Library, which can't be had.
using System;

namespace AX.Library
{
    /// <summary>
    /// Names one library in one version. Two ids are equal if name and version are equal (ordinal).
    /// The default value has a null <see cref="Name"/> and stands for "no library".
    /// </summary>
    public readonly struct LibraryId : IEquatable<LibraryId>
    {
        public LibraryId(string name, string version)
        {
            this.Name = name;
            this.Version = version;
        }

        public string Name { get; }

        public string Version { get; }

        public bool Equals(LibraryId other)
        {
            return string.Equals(this.Name, other.Name, StringComparison.Ordinal)
                && string.Equals(this.Version, other.Version, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((this.Name?.GetHashCode() ?? 0) * 397) ^ (this.Version?.GetHashCode() ?? 0);
            }
        }

        public override string ToString() => $"{this.Name} ({this.Version})";
    }
}
