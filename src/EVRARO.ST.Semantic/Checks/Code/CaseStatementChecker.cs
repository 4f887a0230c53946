/*
 * Checks each CASE statement. The selector type must be an integer, enumeration, string or
 * character type; otherwise a single error is reported and nothing else in the statement is
 * checked. Each case list element is then checked for type compatibility with the selector, for
 * constant bounds and for bound order. Elements that pass, and whose lower bound is an integer or
 * a constant enumeration value, are collected as decimal intervals in one list shared by all
 * selections of the statement. Each new element is compared against that list to report overlaps.
 */
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;

namespace EVRARO.ST.Semantic.Checks.Code
{
internal sealed class CaseStatementChecker : ISemanticChecker
{
    private readonly ISemanticDiagnosticTarget diagnosticTarget;

    public CaseStatementChecker(ISemanticDiagnosticTarget diagnosticTarget)
    {
        this.diagnosticTarget = diagnosticTarget;
    }

    public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
    {
        csnv.AddVisitingMethod<ISemanticCaseStatement>(t => { CheckCaseStatement(t); });
    }

    private void CheckCaseStatement(ISemanticCaseStatement semanticCaseStatement)
    {
        var caseSelectorType = semanticCaseStatement.CaseSelector.Type;

        if (!caseSelectorType.IsOfGenericType(GenericDataType.AnyInt) &&
        !caseSelectorType.IsOfGenericType(GenericDataType.AnyEnum) &&
        !caseSelectorType.IsOfGenericType(GenericDataType.AnyString) &&
        !caseSelectorType.IsOfGenericType(GenericDataType.AnyChar))
        {
            // For a named value type, the message names the underlying value type rather than the
            // named type.
            if (caseSelectorType.Kind == DeclarationKind.NamedValueType)
                ReportErrorForInvalidCaseSelector(semanticCaseStatement.CaseSelector, ((INamedValueTypeDeclaration)semanticCaseStatement.CaseSelector.Type).ValueTypeAccess.Type.FullyQualifiedName);
            else
                ReportErrorForInvalidCaseSelector(semanticCaseStatement.CaseSelector, semanticCaseStatement.CaseSelector.Type.FullyQualifiedName);
            return;
        }

        // Holds inclusive intervals, with a single value v stored as (v, v). Because the list
        // spans every case selection, a value repeated in two different branches is still caught.
        var valuesAlreadyInList = new List<(decimal Start, decimal End)>();

        foreach (var caseSelection in semanticCaseStatement.CaseSelections)
        {
            foreach (var subrange in caseSelection.CaseList)
            {
                var typeMismatch = false;

                // Each bound is checked on its own, so a range with two mismatching bounds gets
                // two errors.
                if (!subrange.Lower.Type.IsAssignableTo(caseSelectorType.Type))
                {
                    ReportErrorForTypeMismatch(subrange.Lower);
                    typeMismatch = true;
                }
                if (subrange.Upper != null && !subrange.Upper.Type.IsAssignableTo(caseSelectorType.Type))
                {
                    ReportErrorForTypeMismatch(subrange.Upper);
                    typeMismatch = true;
                }

                // Elements with type errors or invalid bounds never enter the interval list, so
                // they cannot cause follow-up overlap errors.
                if (typeMismatch || !CheckSubrangeValidity(subrange, caseSelectorType.Type))
                    continue;

                // Because && binds tighter than ||, integer lower bounds always qualify, while
                // enumeration lower bounds must also be constant. Elements that meet neither
                // condition are not tracked for overlaps.
                if (subrange.Lower.Type.IsOfGenericType(GenericDataType.AnyInt) ||
                subrange.Lower.Type.IsOfGenericType(GenericDataType.AnyEnum) && subrange.Lower.IsConstant)
                {
                    CheckAndAddSubrangeToList(subrange, valuesAlreadyInList);
                }
            }
        }
    }
    
    /// <summary>
    /// A single value v clashes with any stored interval where Start &lt;= v &lt;= End. A range [l,
    /// u] clashes when either end lies inside a stored interval or when it encloses one. For
    /// example, with (5, 10) stored, 1..4 passes, 8..12 clashes through 8, and 1..20 clashes by
    /// enclosing. The element is added even after an error, so later elements are compared against
    /// it too.
    /// </summary>
    private void CheckAndAddSubrangeToList(ISemanticSubrange subrange, IList<(decimal Start, decimal End)> valuesAlreadyInList)
    {
        if (subrange.Upper == null)
        {
            var singleValue = subrange.Lower.GetValue<decimal>(); 
            if (valuesAlreadyInList.Any(range => range.Start <= singleValue && range.End >= singleValue))
                ReportErrorForOverlappingSingleValue(subrange.Lower);
            valuesAlreadyInList.Add((singleValue, singleValue));
        }
        else
        {
            var lower = subrange.Lower.GetValue<decimal>();
            var upper = subrange.Upper.GetValue<decimal>();
            if (valuesAlreadyInList.Any(range => range.Start <= lower && range.End >= lower ||
                                                 range.Start <= upper && range.End >= upper ||
                                                 lower <= range.Start && upper >= range.End))
                ReportErrorForOverlappingRange(subrange);
            valuesAlreadyInList.Add((lower, upper));
        }
    }
    
    /// <summary>
    /// For integer and character selectors, every non-constant bound is reported, and ordered
    /// bounds are required when the lower bound is a decimal scalar. For any other selector, only
    /// single values are allowed, so any range such as Red..Blue is rejected.
    /// </summary>
    private bool CheckSubrangeValidity(ISemanticSubrange subrange, ITypeDeclaration selectorType)
    {
        if (selectorType.IsOfGenericType(GenericDataType.AnyInt) || selectorType.IsOfGenericType(GenericDataType.AnyChar))
        {
            var lower = subrange.Lower;
            var upper = subrange.Upper;
            var noConstant = false;
            
            if (!lower.IsConstant)
            {
                ReportErrorForNoConstant(lower);
                noConstant = true;
            }
            if (upper != null && !upper.IsConstant)
            {
                ReportErrorForNoConstant(upper);
                noConstant = true;
            }

            if (noConstant)
                return false;

            // A lower bound whose type is not a decimal scalar is accepted without an order check.
            return !(lower.Type is ScalarTypeDeclaration<decimal>)
                || CheckAndCompareSubrangeBounds<decimal>(subrange.Location, lower, upper);
        }
        
        if (subrange.Upper != null)
        {
            ReportErrorForUnsupportedSubrangeType(subrange, selectorType);
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// An overflow while reading either bound returns false without a diagnostic, so the element is
    /// skipped. With no upper bound the element is a single value and is always valid. For example,
    /// 5..5 passes, while 10..5 reports "lower bound '10' is greater than the upper bound '5'".
    /// </summary>
    private bool CheckAndCompareSubrangeBounds<T>(Location subrangeLocation, ISemanticExpression lower, ISemanticExpression upper)
    where T : System.IComparable<T>
    {
        T lowerValue, upperValue;

        try
        {
            lowerValue = lower.GetValue<T>();
            upperValue = upper == null ? default : upper.GetValue<T>(); 
        }
        catch (System.OverflowException)
        {
            return false;
        }

        // single value
        if (upper == null || lowerValue.CompareTo(upperValue) <= 0)
            return true;
        ReportErrorForInvalidSubrange(subrangeLocation, lowerValue, upperValue);
        return false;
    }

    private void ReportErrorForInvalidCaseSelector(ISemanticExpression caseSelector, string caseSelectorTypeName)
    {
        diagnosticTarget.ReportError(
            caseSelector.Location,
            DiagnosticCodes.TypeMismatch,
            "'" + caseSelector.GetText() + "' is of type '" + caseSelectorTypeName + "', which can't be used as a case selector.");
    }
    private void ReportErrorForInvalidSubrange<T>(Location subrangeLocation, T lowerValue, T upperValue)
    {
        diagnosticTarget.ReportError(
            subrangeLocation,
            DiagnosticCodes.InvalidCaseListElement,
            $"The lower bound '{lowerValue}' of the range is greater than the upper bound '{upperValue}'.");
    }
    private void ReportErrorForTypeMismatch(ISemanticNode lowerOrUpperBound)
    {
        diagnosticTarget.ReportError(
            lowerOrUpperBound.Location,
            DiagnosticCodes.TypeMismatch,
            "'" + lowerOrUpperBound.GetText() + "' does not match the type of case selector.");
    }
    private void ReportErrorForNoConstant(ISemanticNode lowerOrUpperBound)
    {
        diagnosticTarget.ReportError(
            lowerOrUpperBound.Location,
            DiagnosticCodes.InvalidCaseListElement,
            "'" + lowerOrUpperBound.GetText() + "' is not a constant.");
    }
    /// <summary>
    /// The message uses the type's short name, not its fully qualified name.
    /// </summary>
    private void ReportErrorForUnsupportedSubrangeType(ISemanticNode subrange, ITypeDeclaration type)
    {
        diagnosticTarget.ReportError(
            subrange.Location,
            DiagnosticCodes.InvalidCaseListElement,
            "The range of " + type.Name + " '" + subrange.GetText() + "' is not allowed in case lists.");
    }
    private void ReportErrorForOverlappingSingleValue(ISemanticNode singleValue)
    {
        diagnosticTarget.ReportError(
            singleValue.Location,
            DiagnosticCodes.InvalidCaseListElement,
            "The value '" + singleValue.GetText() + "' is already in another case list element.");
    }
    private void ReportErrorForOverlappingRange(ISemanticNode subrange)
    {
        diagnosticTarget.ReportError(
            subrange.Location,
            DiagnosticCodes.InvalidCaseListElement,
            "One or more values in '" + subrange.GetText() + "' are already in another case list element.");
    }
}
}
