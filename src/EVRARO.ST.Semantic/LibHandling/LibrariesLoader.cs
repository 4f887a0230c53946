/*
 * Turns the libraries reported by a library provider into scope-table symbols, and loads each
 * library only after the libraries it depends on. SortLibrariesByDependency walks the provider's
 * ids and recurses depth-first through each library's dependencies. It keeps the ids of the
 * current dependency chain in a set and builds a list in which dependencies come before
 * dependents. A missing library, two versions of one library name or a dependency cycle is
 * reported to the diagnostic target, and the whole run stops; PopulateLibrarySymbols then returns
 * false without adding symbols. Library names are compared ignoring case.
 */
using System.Collections.Generic;
using System.Linq;
using AX.Languages.Iec.Symbols.V1;
using AX.Library;
using EVRARO.ST.Semantic.Builders;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.LibHandling
{
    /// <summary>
    ///     Utility methods for symbol conversion from library to project.
    /// </summary>
    internal class LibrariesLoader
    {
        public static bool PopulateLibrarySymbols([NotNull] ILibraryProvider libraryProvider, [NotNull] IScopeTable scopeTable, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            List<LibraryId> libsSorted = SortLibrariesByDependency(libraryProvider, diagnosticTarget);

            if (libsSorted == null)
            {
                // A dependency issue was discovered and reported, thus there are good reasons to
                // stop processing.
                return false;
            }

            foreach (LibraryId libraryId in libsSorted)
            {
                // IMPORTANT: The iterator variable cannot be passed as ref to a method.
                // Thus a non-iterator variable needs to be used.
                LibraryId libraryIdCopy = libraryId;

                // The ids in libsSorted are the ones the provider returned while sorting, so this
                // opens the version that was checked. Because the list puts dependencies first, a
                // library's dependencies are already in the scope table when its own symbols are
                // added.
                SymbolInfo symbolInfo = libraryProvider.OpenLibrary(ref libraryIdCopy).GetSymbolInfo();
                
                SymbolInfoTransformer symbolTransformer = new SymbolInfoTransformer(libraryIdCopy, symbolInfo);
                
                symbolTransformer.PopulateLibrarySymbolsToScopes(scopeTable);
            }

            return true;
        }
        
        private static void ReportMissingLibrary(LibraryId libraryId, [NotNull] ILibraryProvider libraryProvider, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            // Looks for a library with the same name ignoring case, to tell an absent library
            // apart from one present under another version.
            LibraryId existingId = libraryProvider.GetLibraryIds()
                .FirstOrDefault(id => System.StringComparer.OrdinalIgnoreCase.Equals(id.Name, libraryId.Name));
            // A null Name means no id matched, so the library is reported as missing.
            if (existingId.Name == null)
            {
                diagnosticTarget.ReportError(Location.None, DiagnosticCodes.LibraryError,
                    $"Missing dependent library '{libraryId.Name} ({libraryId.Version})'.");
            }
            else
            {
                diagnosticTarget.ReportError(Location.None, DiagnosticCodes.LibraryError,
                    $"Found dependency to library '{libraryId.Name} ({libraryId.Version})', but referenced '{existingId.Name} ({existingId.Version})'.");
            }
        }

        /// <summary>
        /// Treats ids as equal when their names match ignoring case, so the chain set finds a cycle
        /// even when versions differ.
        /// </summary>
        private sealed class LibraryNameComparer : EqualityComparer<LibraryId>
        {
            public override bool Equals(LibraryId x, LibraryId y)
            {
                return System.StringComparer.OrdinalIgnoreCase.Equals(x.Name, y.Name);
            }

            public override int GetHashCode(LibraryId obj)
            {
                return System.StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name);
            }
        }
        
        [CanBeNull]
        private static List<LibraryId> SortLibrariesByDependency([NotNull] ILibraryProvider libraryProvider, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            List<LibraryId> libsSorted = new List<LibraryId>();

            LibraryNameComparer libraryNameComparer = new LibraryNameComparer();

            foreach (LibraryId libraryId in libraryProvider.GetLibraryIds())
            {
                // A library already in the list, for example B pulled in earlier as a dependency
                // of A, is not sorted again. It only has to match the version already listed.
                int existingIndex = libsSorted.FindIndex(id => System.StringComparer.OrdinalIgnoreCase.Equals(id.Name, libraryId.Name));

                // we can use the existing instance of a library if we already know it
                if (existingIndex >= 0)
                {
                    LibraryId existingId = libsSorted[existingIndex];

                    if (!existingId.Version.Equals(libraryId.Version))
                    {
                        ReportVersionMismatch(existingId, libraryId, diagnosticTarget);
                        return null;
                    }

                    continue;
                }

                // Each top-level library starts a new chain set, because the set only holds the
                // path from this root.
                if (!SortLibrariesByDependencyRecursive(libraryId, new HashSet<LibraryId>(libraryNameComparer), libsSorted,
                    libraryProvider, diagnosticTarget))
                {
                    // An error was discovered and reported on a lower level of recursion.
                    return null;
                }
            }

            return libsSorted;
        }

        /// <summary>
        /// Post-order visit: a library is appended only after all of its dependencies. For A
        /// depending on B and B depending on C, the list becomes C, B, A. On the first reported
        /// error it returns false, and every caller passes that false straight up.
        /// </summary>
        private static bool SortLibrariesByDependencyRecursive(LibraryId libraryId, ISet<LibraryId> dependencyStack, IList<LibraryId> libsSorted,
            [NotNull] ILibraryProvider libraryProvider, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            dependencyStack.Add(libraryId);

            ILibraryReader libraryReader;
            try
            {
                // OpenLibrary may rewrite libraryId through ref, so the id appended below is the
                // one the provider resolved. A LibraryException is reported as a missing library.
                libraryReader = libraryProvider.OpenLibrary(ref libraryId);
            }
            catch (LibraryException)
            {
                ReportMissingLibrary(libraryId, libraryProvider, diagnosticTarget);
                return false;
            }

            foreach (LibraryId dependentLib in libraryReader.GetMetaInfo().DependentLibraries)
            {
                if (libsSorted.Contains(dependentLib))
                {
                    continue;
                }

                // A dependency still on the current chain closes a cycle. For example, if A
                // depends on B and B depends on A, then A is found in the set {A, B} while B is
                // being visited.
                if (dependencyStack.Contains(dependentLib))
                {
                    ReportCircularDependency(dependentLib, dependencyStack, diagnosticTarget);
                    return false;
                }

                if (!SortLibrariesByDependencyRecursive(dependentLib, dependencyStack, libsSorted, libraryProvider, diagnosticTarget))
                {
                    return false;
                }
            }

            // Popping the id keeps the set limited to the current path. A library reached again
            // along another path is then not taken for a cycle.
            dependencyStack.Remove(libraryId);

            // the opened id may differ from the one asked for, e.g. in case or in a resolved version
            LibraryId sortedId = libsSorted.FirstOrDefault(id => System.StringComparer.OrdinalIgnoreCase.Equals(id.Name, libraryId.Name));
            if (sortedId.Name == null)
            {
                libsSorted.Add(libraryId);
            }
            else if (!sortedId.Version.Equals(libraryId.Version))
            {
                ReportVersionMismatch(sortedId, libraryId, diagnosticTarget);
                return false;
            }

            return true;
        }

        private static void ReportVersionMismatch(LibraryId existingLib, LibraryId differentLib, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            diagnosticTarget.ReportError(Location.None, DiagnosticCodes.LibraryError,
                $"The library '{existingLib.Name}' cannot be referenced in version '{existingLib.Version}' and '{differentLib.Version}'.");
        }

        private static void ReportCircularDependency(LibraryId dependentLib, [NotNull] ICollection<LibraryId> dependencyStack, [NotNull] ISemanticDiagnosticTarget diagnosticTarget)
        {
            // With two entries, the chain holds only the dependent library and the one that led
            // back to it, and for A and B the message names A with B. Longer chains list every
            // other member.
            if (dependencyStack.Count == 2)
            {
                LibraryId otherLib = dependencyStack.Except(Enumerable.Repeat(dependentLib, 1)).First();
                diagnosticTarget.ReportError(Location.None, DiagnosticCodes.LibraryError,
                    $"Found circular dependency of library '{dependentLib.Name} ({dependentLib.Version})' with '{otherLib.Name} ({otherLib.Version})'.");
            }
            else
            {
                IEnumerable<string> otherLibs = dependencyStack.Except(Enumerable.Repeat(dependentLib, 1)).Select(lib => $"{lib.Name} ({lib.Version})");
                diagnosticTarget.ReportError(Location.None, DiagnosticCodes.LibraryError,
                    $"Found circular dependency of library '{dependentLib.Name} ({dependentLib.Version})' with one of '{string.Join(", ", otherLibs)}'.");
            }
        }
    }
}
