/*
 * Reports problems with the interfaces a class implements, for each class declaration the visitor
 * reaches. First it gives hints for redundant entries. An entry is redundant when its interface is
 * missing from the unique set of all implemented interfaces, or when it repeats an interface
 * already listed. Next, ClassInterfaceInfo is built from the declaration and gives, per interface,
 * the methods that implement it and the methods still missing. Each implementing method that is
 * not public gets an error. Each interface with missing methods gets one error, with a related
 * message for each missing method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Services;
using EVRARO.ST.Semantic.Tree;
using AX.Text;
using AX.Text.Diagnostics;

namespace EVRARO.ST.Semantic.Checks.Code
{
    internal class InterfaceImplementsChecker : ISemanticChecker
    {
        /// <summary>
        /// Receives every hint and error produced here; it is set once by the constructor.
        /// </summary>
        private ISemanticDiagnosticTarget DiagnosticTarget { get; }

        public InterfaceImplementsChecker(ISemanticDiagnosticTarget diagnosticTarget)
        {
            DiagnosticTarget = diagnosticTarget;
        }

        public void AddCheckToVisitor(ConfigurableSemanticNodeVisitor csnv)
        {
            // Only class declarations are registered, so no other declaration kind is checked by
            // this class.
            csnv.AddVisitingMethod<IClassDeclaration>(t => CheckSingleDeclaration(t));
        }

        private void CheckSingleDeclaration(IClassDeclaration declaration)
        {
            // The collection used with Contains below, so an interface listed directly on the
            // class but absent from this set counts as redundant.
            var uniqueInterfaces = declaration.GetAllImplementedInterfacesUniquely();

            // Determine when an interface is already implemented by another (extended) interface
            // or when an interface is implemented multiple times.
            var redundantImplementations = declaration.ImplementedInterfaces
                .Where(i => i.Type is IInterfaceDeclaration && !uniqueInterfaces.Contains(i.Type))
                .Union(declaration.ImplementedInterfaces
                    .Where(i => i.Type is IInterfaceDeclaration)
                    .GroupBy(i => i.Type)
                    .SelectMany(grp => grp.Skip(1)));

            foreach (var interfaceAccess in redundantImplementations)
            {
                DiagnosticTarget.ReportHint(interfaceAccess.Location, DiagnosticCodes.Redundant,
                    $"Implementation of '{interfaceAccess.Type.Name}' is redundant.");
            }

            var info = ClassInterfaceInfo.ForClassDeclaration(declaration);

            // The first tuple element is ignored, and the access rule is checked once per pair. A
            // method appearing in several pairs is therefore checked once for each.
            foreach (var (_, method) in info.Interfaces.Values.SelectMany(i => i.ImplementedMethods))
            {
                if (method.AccessModifier != AccessModifier.Public)
                {
                    ReportIncorrectAccessModifier(method);
                }
            }

            // This runs for every interface, and the callee skips those with nothing missing.
            // First() relies on each interface having at least one implementation location and
            // throws if the collection is empty.
            foreach (var iface in info.Interfaces)
            {
                ReportInterfaceNotImplementedError(
                    info.Class,
                    iface.Value.ImplementationLocations.First(),
                    iface.Key.Name,
                    iface.Value.NotImplementedMethods);
            }
        }

        private void ReportIncorrectAccessModifier(IMethodDeclaration implementedMethod)
        {
            DiagnosticTarget.ReportError(
                implementedMethod.Symbol.Location,
                DiagnosticCodes.InvalidAccess,
                $"Interface methods must always be implemented with accessibility {AccessModifier.Public}.");
        }

        private void ReportInterfaceNotImplementedError(
            IClassDeclaration classDecl, Location loc, string interfaceName, IReadOnlyCollection<IPouDeclaration> notImplementedMethods)
        {
            // A fully implemented interface has an empty list, so it returns here without building
            // a diagnostic.
            if (notImplementedMethods.Count <= 0)
            {
                return;
            }

            // Builds the error without emitting it, so the related messages below can be attached
            // before Report is called.
            var diagnostic = DiagnosticTarget.BuildErrorWithRelated(
                loc,
                DiagnosticCodes.InterfaceNotImplemented,
                $"{DeclarationKind.Class.Stringify()} '{classDecl.Name}' doesn't implement {DeclarationKind.Interface.Stringify()} '{interfaceName}'.");

            foreach (var method in notImplementedMethods)
            {
                // Each related message points at the missing member's own declaration and shows
                // its printable signature.
                diagnostic.AddRelatedMessage(method.Location, $"Missing implementation for '{method.Type.GetPrintableSignature()}'");
            }

            // Only at this point does the error, with all its related messages, reach the
            // diagnostic target.
            diagnostic.Report();
        }
    }
}
