/*
 * Represents an inline code block in a named language, kept as raw text with no child nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRARO.ST.Semantic.Tree;
using EVRARO.ST.Syntax.Tree;
using AX.Text;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Model
{
    internal class SemanticAsmStatement : SemanticNode, ISemanticAsmStatement
    {
        public SemanticAsmStatement([NotNull] ISyntaxToken language, [NotNull] ISyntaxToken codeBody, [NotNull] Location location)
            : base(location)
        {
            // Trim removes every double quote at either end of the language token, not just one
            // pair.
            Language = language.Text.Trim('"');
            // This drops exactly the first and last characters of the body token, whatever they
            // are. A token shorter than two characters makes Substring throw
            // ArgumentOutOfRangeException.
            CodeBodyText = codeBody.Text.Substring(1, codeBody.Text.Length - 2);
        }

        public override IEnumerable<ISemanticNode> ChildNodes => Enumerable.Empty<ISemanticNode>();

        public override void Accept<T>(ISemanticNodeVisitor<T> visitor, T data)
            => visitor.Visit(this, data);

        public string Language { get; }

        public string CodeBodyText { get; }
    }
}
