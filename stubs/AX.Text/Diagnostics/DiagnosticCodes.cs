// Stand-in for AX.Text.Diagnostics.DiagnosticCodes of the outside library AX.Text, which can't be had:
// the codes that the semantic checks name; each code is its own name.
namespace AX.Text.Diagnostics
{
    public static class DiagnosticCodes
    {
        public const string None = nameof(None);
        public const string Syntax = nameof(Syntax);
        public const string AbstractCallBySuper = nameof(AbstractCallBySuper);
        public const string AbstractClassErrors = nameof(AbstractClassErrors);
        public const string AbstractNotImplemented = nameof(AbstractNotImplemented);
        public const string AmbiguousDeclaration = nameof(AmbiguousDeclaration);
        public const string DuplicateName = nameof(DuplicateName);
        public const string ExtendingFinalClass = nameof(ExtendingFinalClass);
        public const string FinalMethodOverridden = nameof(FinalMethodOverridden);
        public const string InterfaceNotImplemented = nameof(InterfaceNotImplemented);
        public const string InvalidAccess = nameof(InvalidAccess);
        public const string InvalidCaseListElement = nameof(InvalidCaseListElement);
        public const string InvalidStatement = nameof(InvalidStatement);
        public const string LibraryError = nameof(LibraryError);
        public const string MissingOverride = nameof(MissingOverride);
        public const string NoConfiguration = nameof(NoConfiguration);
        public const string NotAllowedAddress = nameof(NotAllowedAddress);
        public const string Parameters = nameof(Parameters);
        public const string Recursive = nameof(Recursive);
        public const string Redundant = nameof(Redundant);
        public const string SurplusFinal = nameof(SurplusFinal);
        public const string SurplusOverride = nameof(SurplusOverride);
        public const string TooManyConfigurations = nameof(TooManyConfigurations);
        public const string TooManyIntervalTasks = nameof(TooManyIntervalTasks);
        public const string TypeMismatch = nameof(TypeMismatch);
        public const string UnassignedValue = nameof(UnassignedValue);
        public const string UnresolvedJump = nameof(UnresolvedJump);
        public const string UnresolvedName = nameof(UnresolvedName);
        public const string UnsupportedConstant = nameof(UnsupportedConstant);
        public const string UnsupportedType = nameof(UnsupportedType);
        public const string UseAssign = nameof(UseAssign);
        public const string WidthMismatch = nameof(WidthMismatch);
    }
}
