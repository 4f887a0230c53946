/*
 * Decides whether two POU declarations share a signature, as an IEqualityComparer usable by hashed
 * collections. Equals first compares parameter counts. It then groups each side's parameters by
 * section, sorted by name, and compares the groups pairwise with the nested VariableComparer. Only
 * after that does it compare names ignoring case and, when ConsiderReturn is set, the return
 * declarations. The Options fixed at construction are shared with VariableComparer and control
 * both the grouping and the per-parameter matching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Extensions
{
    /// <summary>
    ///     Compares two pous (functions and function blocks) by their signatures.
    ///     Functions are considered equal when:
    ///     - Their names match (ignoring case).
    ///     - They have an equal number of same-named input, output, and input-output parameters with the same type
    ///     - They optionally have the same return type.
    /// </summary>
    internal class PouSignatureComparer : IEqualityComparer<IPouDeclaration>
    {
        [Flags]
        public enum Options
        {
            Default = 0,
            ConsiderReturn = 1 << 0,
            TreatInOutAsInput = 1 << 1,
            /// <summary>
            /// This member has the same bit as TreatInOutAsInput. Setting either one turns on both
            /// the InOut-to-Input grouping and the array-star match in VariableComparer.
            /// </summary>
            TreatArrayAndArrayStarEqual = TreatInOutAsInput,
        }
        
        public PouSignatureComparer(Options options = Options.Default)
        {
            VariableComparerInstance = new VariableComparer(options);
            SetOptions = options;
        }

        private Options SetOptions { get; }
        [NotNull]
        private VariableComparer VariableComparerInstance { get; }

        #region IEqualityComparer<IPouDeclaration> Implementation
        public bool Equals(IPouDeclaration leftPou, IPouDeclaration rightPou)
        {
            if (ReferenceEquals(leftPou, rightPou))
                return true;
            
            if (leftPou == null || rightPou == null)
                return false;

            if (leftPou.Type.Parameters.Count != rightPou.Type.Parameters.Count)
                return false;
            
            // With TreatInOutAsInput, InOut parameters join the Input group. Moving a parameter
            // between those two sections then leaves the result unchanged.
            var leftParams = GetParametersGroupedBySection(leftPou, SetOptions.HasFlag(Options.TreatInOutAsInput));
            var rightParams = GetParametersGroupedBySection(rightPou, SetOptions.HasFlag(Options.TreatInOutAsInput));
            
            foreach (var leftParamGroup in leftParams)
            {
                // Indexing an ILookup with a missing key yields an empty sequence. A section
                // present only on the left therefore makes SequenceEqual return false rather than
                // throw.
                var rightParamGroup = rightParams[leftParamGroup.Key];
                if(!leftParamGroup.SequenceEqual(rightParamGroup, VariableComparerInstance))
                    return false;                        
            }

            if (!StringComparer.OrdinalIgnoreCase.Equals(leftPou.Name, rightPou.Name))
                return false;

            return !SetOptions.HasFlag(Options.ConsiderReturn) || VariableComparerInstance.Equals(leftPou.Type.Return, rightPou.Type.Return);
        }

        public int GetHashCode(IPouDeclaration pouDeclaration)
        {
            var hashcode = pouDeclaration.Type.Parameters.Count;
            // The name is hashed ignoring case so that it agrees with the OrdinalIgnoreCase check
            // in Equals. Parameters are not hashed, so POUs with the same name and count share a
            // hash and are told apart by Equals.
            hashcode = (hashcode * 397) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(pouDeclaration.Name);

            if (SetOptions.HasFlag(Options.ConsiderReturn) && pouDeclaration.Type.Return != null)
            {
                hashcode = (hashcode * 397) ^ pouDeclaration.Type.Return.TypeAccess.TypeSymbol.Name.GetHashCode();
            }

            return hashcode;
        }
        #endregion
        
        [NotNull]
        private static ILookup<Section, IVariableDeclaration> GetParametersGroupedBySection(
            [NotNull] IPouDeclaration pouDeclaration,
            bool treatInOutAsInput)
        {
            // Sorting by name before grouping makes SequenceEqual independent of declaration
            // order. Parameters a, b and b, a in the same section compare equal.
            return pouDeclaration
                .Type
                .Parameters
                .OrderBy(p => p.Name)
                .ToLookup(p => treatInOutAsInput && p.Section == Section.InOut ? Section.Input : p.Section);
        }

        private class VariableComparer : IEqualityComparer<IVariableDeclaration>
        {
            private Options Options { get; }

            public VariableComparer(Options options)
            {
                Options = options;
            }

            public bool Equals(IVariableDeclaration x, IVariableDeclaration y)
            {
                if (ReferenceEquals(x, y)) 
                    return true;
                
                if (x == null || y == null) 
                    return false;

                // A case-insensitive name match together with an equal type is enough.
                if (StringComparer.OrdinalIgnoreCase.Equals(x.Name, y.Name) && x.Type.IsEqualType(y.Type))
                    return true;

                // Under TreatInOutAsInput, same-named declarations also match when one side is an
                // array-star type and the other is any array with the same number of dimensions.
                // Element types and bounds are not compared.
                return Options.HasFlag(Options.TreatInOutAsInput) && StringComparer.OrdinalIgnoreCase.Equals(x.Name, y.Name) &&
                       (CheckIsArrayStarWithSameDimensions(x, y) || CheckIsArrayStarWithSameDimensions(y, x));
            }

            public int GetHashCode(IVariableDeclaration variable)
            {
                // SequenceEqual and the return check in this class call only Equals, so this hash
                // is not used within the class.
                return (StringComparer.OrdinalIgnoreCase.GetHashCode(variable.Name)*397) ^ variable.Type.GetHashCode();
            }
            
            private static bool CheckIsArrayStarWithSameDimensions(
                IVariableDeclaration lhs, IVariableDeclaration rhs)
            {
                // Only lhs has to be array-star. Equals calls this in both directions, so either
                // side may hold the star array.
                if (lhs.Type is IArrayTypeDeclaration arr && arr.IsArrayStar &&
                    rhs.Type is IArrayTypeDeclaration rhsArr)
                {
                    return arr.Dimensions.Count == rhsArr.Dimensions.Count;
                }

                return false;
            }
        }
    }
}
