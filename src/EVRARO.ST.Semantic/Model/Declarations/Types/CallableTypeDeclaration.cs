using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using EVRARO.ST.Semantic.Extensions;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model.Declarations.Types
{
    /// <summary>
    /// Represents a callable type.
    /// </summary>
    [DebuggerDisplay("CALLABLE {" + nameof(Name) + "}")]
    internal class CallableTypeDeclaration : TypeDeclaration, ICallableTypeDeclaration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CallableTypeDeclaration"/> class.
        /// </summary>
        public CallableTypeDeclaration([NotNull] IPouDeclaration pouDeclaration)
            : base(
                pouDeclaration.ContainingScope,
                pouDeclaration.Symbol,
                pouDeclaration.Location,
                pragmas: pouDeclaration.Pragmas)
        {
            PouDeclaration = pouDeclaration;
            // Only the first variable that IsReturn accepts is kept, and This follows the same
            // rule with IsThis; when there is no match the property stays null and ChildNodes
            // skips it.
            Return     = PouDeclaration.Variables.FirstOrDefault(v => v.IsReturn());
            This       = pouDeclaration.Variables.FirstOrDefault(v => v.IsThis());
            // ToArray takes a snapshot of the parameter-section variables in declaration order, so
            // later changes to the POU's variable sequence are not reflected here.
            Parameters = pouDeclaration.Variables.Where(v => v.IsParameterSection()).ToArray();

            AccessModifier = pouDeclaration.AccessModifier;
        }

        public IPouDeclaration PouDeclaration { get; }

        public IVariableDeclaration Return { get; }

        public IVariableDeclaration This { get; }

        public IReadOnlyList<IVariableDeclaration> Parameters { get; }

        /// <summary>
        /// Yields the base children first, then Return, then This, then each parameter in order.
        /// </summary>
        public override IEnumerable<ISemanticNode> ChildNodes
        {
            get
            {
                foreach (var childNode in base.ChildNodes)
                {
                    yield return childNode;
                }

                if (Return != null)
                {
                    yield return Return;
                }

                if (This != null)
                {
                    yield return This;
                }

                foreach (var parameter in Parameters)
                {
                    yield return parameter;
                }
            }
        }

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
        {
        }

        /// <summary>
        /// Gets the <see cref="DeclarationKind"/>.
        /// </summary>
        public override DeclarationKind Kind => PouDeclaration.Kind;

        /// <summary>
        /// Gets the <see cref="GenericDataType"/>.
        /// </summary>
        public override GenericDataType GenericType => GenericDataType.None;

        public override INamespaceDeclaration ContainingNamespace => PouDeclaration.ContainingNamespace;

        /// <summary>
        /// Determines whether this callable declaration has the given parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Returns <see langword="true"/> if parameter is not <see langword="null"/> and is found; otherwise <see langword="false"/>.</returns>
        public bool HasParameter(IDeclaration parameter)
        {
            // A null argument throws ArgumentNullException instead of returning false.
            if (parameter == null)
                throw new ArgumentNullException(nameof(parameter));

            // The static object.Equals defers to the declaration's own Equals override, so a match
            // is not limited to the same instance.
            return Parameters.Any(p => Equals(p, parameter));
        }

        /// <summary>
        /// Gets a parameter by the given name.
        /// </summary>
        /// <param name="name">The name of the parameter.</param>
        /// <returns>Returns a parameter if found; otherwise <see langword="null"/>.</returns>
        public IVariableDeclaration GetParameter(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            // Names are compared ordinally and case-insensitively, and the first hit wins; for
            // example "speed" finds a parameter declared as "Speed", and an unknown name yields
            // null.
            return Parameters.FirstOrDefault(p => StringComparer.OrdinalIgnoreCase.Equals(p.Name, name));
        }

        /// <summary>
        /// Gets the printable signature of this callable (no return type).
        /// </summary>
        public string GetPrintableSignature()
        {
            // Builds the name and then each parameter as "name : type", separated by ", "; for
            // example, a POU Ns.Motor with parameter a of type Lib.Speed and parameter b of an
            // undefined type Foo prints "Ns.Motor(a : Lib.Speed, b : Foo)", and one with no
            // parameters prints "Ns.Motor()".
            var stringBuilder = new StringBuilder(FullyQualifiedName);
            stringBuilder.Append("(");
            // The lambda captures isFirst, which suppresses the delimiter before the first
            // parameter only.
            var isFirst = true;
            const string parameterDelimiter = ", ";
            _ = Parameters.Aggregate(stringBuilder,
                                 (builder, variable) =>
                                     {
                                         if (!isFirst)
                                         {
                                             builder.Append(parameterDelimiter);
                                         }

                                         isFirst = false;
                                         var typeAccess = variable.TypeAccess;
                                         // A defined type prints with its fully qualified name; an
                                         // undefined type symbol falls back to the symbol's name,
                                         // so the signature can still be built.
                                         var typeName = typeAccess.TypeSymbol.IsDefined
                                             ? typeAccess.Type.FullyQualifiedName
                                             : typeAccess.TypeSymbol.Name;
                                         return builder.Append(variable.Name).Append(" : ").Append(typeName);
                                     });

            _ = stringBuilder.Append(")");

            return stringBuilder.ToString();
        }
    }
}
