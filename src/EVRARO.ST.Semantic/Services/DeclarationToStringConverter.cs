/*
 * Builds Structured Text source from callable declarations. It produces a METHOD ... END_METHOD
 * stub with parameters grouped into VAR sections and an optional body, or a call expression that
 * passes each parameter by its own name. Helper methods map modifiers and sections to keywords and
 * call operators.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using static System.Environment;

namespace EVRARO.ST.Semantic.Services
{
    public static class Declaration2String
    {
        public static string ForCallable(
            ICallableTypeDeclaration callable,
            MethodModifiers modifiers,
            string bodyText = null,
            string indent = "    "
        )
        {
            // The modifier string starts and ends with a space. With public access and Final the
            // header reads "METHOD PUBLIC FINAL Foo"; with no matching modifier it reads "METHOD
            // PUBLIC Foo".
            var methodModifiers = ModifierToString(modifiers);
            var sb = new StringBuilder();
            {
                sb.AppendLine();
                sb
                    .Append(indent)
                    .Append("METHOD " + $"{callable.AccessModifier.ToString().ToUpperInvariant()}{methodModifiers}{callable.Name}");

                // When the return's Type is null, the header ends with " : " and nothing after it.
                if (callable.Return != null)
                {
                    sb.Append($" : {callable.Return.Type?.ToString()}");
                }

            }

            var hasParameters = callable.Parameters.Count > 0;
            if (hasParameters)
            {
                sb.AppendLine();
                // GroupBy keeps the order of first appearance, so sections follow the order of
                // their first parameter.
                foreach (var parametersPerSection in callable.Parameters.GroupBy(p => p.Section))
                {
                    var sectionName = ParameterSectionToString(parametersPerSection.Key);

                    ForSection(parametersPerSection, sb, sectionName, indent);
                }
            }

            // With neither body nor parameters, the result is one line after a leading newline,
            // for example "    METHOD PUBLIC Foo END_METHOD".
            var hasBody = !string.IsNullOrEmpty(bodyText);
            if (hasBody)
            {
                sb.AppendLine();
                sb.Append(indent).Append(indent).AppendLine(bodyText);
            }
            else
            {
                sb.Append(" ");
            }

            // ForSection and the body both end with a line break, so END_METHOD starts a new line
            // here and is indented.
            if (hasBody || hasParameters)
            {
                sb.Append(indent);
            }

            sb.Append("END_METHOD");


            return sb.ToString();
        }

        public static string CreateCallTo(
            [NotNull] ICallableTypeDeclaration callable)
        {
            var parameters = callable.Parameters.Select(v =>
            {
                var callOperator = ParameterSectionToCallOperator(v.Section);

                // For example, input x and output y give "Foo(x := x, y => y)".
                return $"{v.Name} {callOperator} {v.Name}";
            });

            return $"{callable.Name}({string.Join(", ", parameters)})";
        }

        [NotNull]
        internal static string ModifierToString(MethodModifiers modifiers)
        {
            // The switch matches exact values only, so a combination of flags falls to the default
            // single space.
            switch (modifiers)
            {
                case MethodModifiers.Final:
                    return " FINAL ";
                case MethodModifiers.Override:
                    return " OVERRIDE ";
                case MethodModifiers.Abstract:
                    return " ABSTRACT ";
                default:
                    return " ";
            }
        }

        [NotNull]
        internal static string ParameterSectionToString(Section section)
        {
            switch (section)
            {
                case Section.Input:
                    return "VAR_INPUT";
                case Section.Output:
                    return "VAR_OUTPUT";
                case Section.InOut:
                    return "VAR_IN_OUT";
                // Sections other than input, output and in-out are written as a plain VAR block.
                default:
                    return "VAR";
            }
        }

        [NotNull]
        internal static string ParameterSectionToCallOperator(Section section)
            => section == Section.Output ? $"=>" : $":=";

        private static void ForSection(
            [NotNull] [ItemNotNull] IEnumerable<IVariableDeclaration> variables,
            [NotNull] StringBuilder sb,
            [NotNull] string sectionName,
            [NotNull] string indent = "    ")
        {
            // Each variable goes on its own line at three indents, while the section keywords sit
            // at two.
            string stmts =
                string.Join(
                    "",
                    variables
                        .Select((v) => $"{indent}{indent}{indent}{v.Name} : {v.TypeAccess.Type};{NewLine}"));

            sb.Append(indent)
                .Append(indent).AppendLine(sectionName)
                .Append(stmts)
                .Append(indent)
                .Append(indent).AppendLine("END_VAR");
        }
    }
}
