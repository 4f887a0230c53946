/*
 * Checks that constant literals fit the type the semantic model assigned to them. Configurations,
 * POUs and non-anonymous type declarations are scanned for all descendant constant expressions.
 * Each expression is routed by its type's generic category, and its value is read as a decimal,
 * double, time span, date-time or string. That value is then compared with the type's bounds, or
 * with the capacity for strings. Format and overflow failures while reading a value also become
 * errors, and every diagnostic here uses the UnsupportedConstant code.
 */
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVRARO.ST.Semantic.Checks.Code.Literals
{
    internal class LiteralsChecker : ISemanticChecker
    {
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public LiteralsChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        /// <summary>
        /// Cases are tried in order: configuration, then POU, then type declaration. A declaration
        /// matching none of them is ignored.
        /// </summary>
        private void CheckSingleDeclaration(IDeclaration declaration)
        {
            switch (declaration)
            {
                case IConfigurationDeclaration configuration:
                    Check(configuration.GetDescendentNodes().OfType<ISemanticConstantExpression>());
                    break;
                case IPouDeclaration pou:
                    Check(pou.GetDescendentNodes().OfType<ISemanticConstantExpression>());
                    break;
                case ITypeDeclaration typeDeclaration:
                    {
                        // Anonymous type declarations are skipped, so their constants are not
                        // scanned from this node.
                        if (!(typeDeclaration is IAnonymousTypeDeclaration))
                        {
                            Check(typeDeclaration.GetDescendentNodes().OfType<ISemanticConstantExpression>());
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Each registered kind triggers a scan of all constant expressions beneath that
        /// declaration.
        /// </summary>
        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            csnv.AddVisitingMethod<IConfigurationDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IFunctionDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IProgramDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IFunctionBlockDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<INamedValueTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IArrayTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IStructuredTypeDeclaration>(t => CheckSingleDeclaration(t));
            csnv.AddVisitingMethod<IClassDeclaration>(t => CheckSingleDeclaration(t));
        }

        private void Check(IEnumerable<ISemanticConstantExpression> constantExpressions)
        {
            foreach (var constantExpression in constantExpressions)
            {
                CheckConstantValueRange(constantExpression);
            }
        }

        private void CheckConstantValueRange([NotNull] ISemanticConstantExpression constantExpression)
        {
            try
            {
                var literalType = constantExpression.Type;

                // Literals of the null type have no range to check, so they return before any
                // value is read.
                if (Equals(literalType, NullTypeDeclaration.Instance))
                {
                    return;
                }

                // Integer and bit literals are read as decimal, which holds any 64-bit integer
                // exactly, so large bounds compare without rounding.
                if (literalType.IsOfGenericType(GenericDataType.AnyInt) || literalType.IsOfGenericType(GenericDataType.AnyBit))
                {
                    var value = constantExpression.GetValue<decimal>();
                    CheckScalarBounds(constantExpression, value);
                }
                else if (literalType.IsOfGenericType(GenericDataType.AnyReal))
                {
                    var value = constantExpression.GetValue<double>();
                    CheckScalarBounds(constantExpression, value);
                }
                else if (literalType.IsOfGenericType(GenericDataType.AnyDuration))
                {
                    var value = constantExpression.GetValue<HighPrecisionTimeSpan>();
                    CheckScalarBounds(constantExpression, value);
                }
                else if (literalType.IsOfGenericType(GenericDataType.AnyDate))
                {
                    var value = constantExpression.GetValue<HighPrecisionDateTime>();
                    CheckScalarBounds(constantExpression, value);
                }
                else if (literalType.IsOfGenericType(GenericDataType.AnyString))
                {
                    var value = constantExpression.GetValue<string>();
                    CheckStringBounds(constantExpression, value);
                }
                else if (literalType.IsOfGenericType(GenericDataType.AnyChar))
                {
                    // Character literals are read as a numeric decimal and checked against the
                    // character type's scalar bounds, just like integers.
                    var value = constantExpression.GetValue<decimal>();
                    CheckScalarBounds(constantExpression, value);
                }
                else
                {
                    // Any other generic category is treated as an internal error. Only format and
                    // overflow exceptions are caught below, so this one propagates to the caller.
                    throw new InvalidOperationException($"Unhandled literal type '{literalType.Name}'");
                }
            }
            catch (FormatException ex)
            {
                // The exception's message is used as the diagnostic text unchanged.
                Report(constantExpression.Location, ex.Message);
            }
            catch (OverflowException)
            {
                // An overflow while reading the value is reported in the same way as a value
                // outside the type's bounds.
                ReportConstantValueExceedsRange(constantExpression);
            }
        }

        /// <summary>
        /// The bounds come as a triple whose middle element is unused. Both bounds are inclusive:
        /// for a type bounded by 0 and 255, 255 passes and 256 is reported. The cast requires the
        /// constant's type to be an IScalarTypeDeclaration.
        /// </summary>
        private void CheckScalarBounds<T>([NotNull] ISemanticConstantExpression constantExpression, [NotNull] T value) where T : IComparable<T>
        {
            var (lowerBound, _, upperBound) = ((IScalarTypeDeclaration)constantExpression.Type).GetBounds<T>();
            if (value.CompareTo(lowerBound) < 0 || value.CompareTo(upperBound) > 0)
            {
                ReportConstantValueExceedsRange(constantExpression);
            }
        }

        private void CheckStringBounds([NotNull] ISemanticConstantExpression constantExpression, [NotNull] string value)
        {
            var constantType = (IStringTypeDeclaration)constantExpression.Type;
            // Only length over the capacity is reported. With a capacity of 10, a 10-character
            // value passes and an 11-character value is reported.
            if (value.Length > constantType.MaxTypeCapacity)
            {
                // The type is named without its capacity in the message.
                ReportConstantValueExceedsStringTypeRange(constantExpression, constantType.NameWithoutCapacity);
            }
        }

        private void ReportConstantValueExceedsRange([NotNull] ISemanticConstantExpression constantExpression)
        {
            Report(constantExpression.Location, $"The literal value '{constantExpression.GetText()}' exceeds the range of the type {constantExpression.Type.Name}.");
        }

        private void ReportConstantValueExceedsStringTypeRange([NotNull] ISemanticConstantExpression constantExpression, [NotNull] string typeName)
        {
            var text = constantExpression.GetText();
            // Keeps messages short: a 45-character literal is shown as its first 30 characters
            // followed by "...", and anything up to 30 characters is shown whole.
            string TruncateWithEllipsis()
            {
                return text.Length > 30 ? $"{text.Substring(0, 30)}..." : text;
            };

            Report(constantExpression.Location, $"The literal value «{TruncateWithEllipsis()}» exceeds the range of the type {typeName}.");
        }

        private void ReportConstantNotSupported([NotNull] ISemanticConstantExpression constantExpression)
        {
            Report(constantExpression.Location, $"The use of the constant '{constantExpression.GetText()}' is not supported.");
        }

        /// <summary>
        /// Every literal diagnostic in this class goes through here with the UnsupportedConstant
        /// code.
        /// </summary>
        private void Report([NotNull] Location location, [NotNull] string message)
        {
            DiagnosticTarget.ReportError(location, DiagnosticCodes.UnsupportedConstant, message);
        }
    }
}
