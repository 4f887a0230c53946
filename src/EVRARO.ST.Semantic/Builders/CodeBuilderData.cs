/*
 * Holds per-node visitor state: the targeted syntax node, the POU scope inherited by nested data,
 * and the resulting semantic node. SetReturnNode accepts a result only for the current target and
 * throws InvalidOperationException otherwise.
 */
using System;
using EVRARO.ST.Syntax.Tree;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Builders
{
	internal sealed class CodeBuilderData
	{
		public ISyntaxNode SyntaxTarget { private get; set; }
		public ISemanticNode ReturnNode { get; private set; }

		public IScope PouScope { get; }

		public CodeBuilderData(ISyntaxNode target, IScope pouScope)
		{
			SyntaxTarget = target;
			PouScope = pouScope;
		}

		public CodeBuilderData(ISyntaxNode target, CodeBuilderData data)
		{
			SyntaxTarget = target;
			PouScope = data.PouScope;
		}

		public void SetReturnNode(ISyntaxNode target, ISemanticNode value)
		{
			if (target != SyntaxTarget)
			{
				throw new InvalidOperationException($"something is wrong. Missing a visitor accept implementation for {target.GetType()}");
			}

			ReturnNode = value;
		}
	}
}
