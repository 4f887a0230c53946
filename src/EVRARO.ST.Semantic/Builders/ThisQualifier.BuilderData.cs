using System;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    internal static partial class ThisQualifier
    {
        private
#if !BRIDGE
            readonly
#endif
            partial struct BuilderData
        {
            /// <summary>
            /// Data for the code body of a POU with a THIS instance: no setter yet, accesses are not on a foreign instance.
            /// </summary>
            /// <param name="this">The THIS variable of the POU.</param>
            /// <param name="needsQualifying">Tells which storages are members of the instance and must be accessed via THIS.</param>
            public BuilderData(
                [CanBeNull] IVariableDeclaration @this,
                [CanBeNull] Predicate<IStorageDeclaration> needsQualifying)
                : this(@this, false, _ => { }, needsQualifying)
            {
            }

            /// <param name="this">The THIS variable of the POU.</param>
            /// <param name="isForeignInstance">Whether the visited access is a member of another instance (right of a '.').</param>
            /// <param name="onThis">Replaces the visited expression by its THIS-qualified form.</param>
            /// <param name="needsQualifying">Tells which storages are members of the instance and must be accessed via THIS.</param>
            public BuilderData(
                [CanBeNull] IVariableDeclaration @this,
                bool isForeignInstance,
                [CanBeNull] Action<ISemanticExpression> onThis,
                [CanBeNull] Predicate<IStorageDeclaration> needsQualifying)
            {
                this.This = @this;
                this.IsForeignInstance = isForeignInstance;
                // may be null: the default data (outside of any POU) has no setter and is passed on as is
                this.OnThis = onThis;
                this.NeedsQualifying = needsQualifying;
            }
        }
    }
}
