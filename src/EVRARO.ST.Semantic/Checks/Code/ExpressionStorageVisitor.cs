/*
 * Resolves an expression to the storage declaration it ultimately reads or writes, or to null when
 * it has none. Callers obtain the single shared visitor through New, let an expression accept it,
 * and then read StorageDeclaration. Identifiers supply the declaration. References and array
 * indexing pass through to their operand or array. Calls, constants, binary expressions, other
 * unary expressions and enum values yield null. Member access depends on Mode: Root resolves the
 * left side first, and Leaf goes straight to the member.
 */
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;

namespace EVRARO.ST.Semantic.Checks.Code {
	internal class ExpressionStorageVisitor : SemanticNodeVisitorBase<ExpressionStorageVisitor.Mode> {
		[NotNull] private static ExpressionStorageVisitor Instance { get; } = new ExpressionStorageVisitor();

		[CanBeNull] public IStorageDeclaration StorageDeclaration { get; private set; }

		/// <summary>
		/// Every call returns the same instance with its result cleared, so a result must be read
		/// before the next New call or any nested use overwrites it.
		/// </summary>
		public static ExpressionStorageVisitor New() {
			ExpressionStorageVisitor visitor = Instance;
			visitor.StorageDeclaration = null;
			return visitor;
		}

		private ExpressionStorageVisitor() {
		}

		public override void Visit(ISemanticCallExpression callExpression, Mode mode) {
			StorageDeclaration = null;
		}

		public override void Visit(ISemanticConstantExpression constExpr, Mode mode) {
			StorageDeclaration = null;
		}

		public override void Visit(ISemanticBinaryExpression binExpr, ExpressionStorageVisitor.Mode mode) {
			StorageDeclaration = null;
		}

		public override void Visit(ISemanticUnaryExpression unaryExpression, Mode mode) {
			if (unaryExpression.Kind == SemanticUnaryExpressionKind.Reference) {
				unaryExpression.Operand.Accept(this, mode);
			} else {
				StorageDeclaration = null;
			}
		}

		public override void Visit(ISemanticQualifiedEnumAccess qualifiedEnumAccess, ExpressionStorageVisitor.Mode mode) {
			StorageDeclaration = null;
		}

		public override void Visit(ISemanticIdentifierAccess identifierAccess, ExpressionStorageVisitor.Mode mode) {
			StorageDeclaration = identifierAccess.AccessedSymbol.Declaration as IStorageDeclaration;
		}

		/// <summary>
		/// In Root mode the left side decides the result. Only when it resolves to a variable in
		/// Section.This does the member replace it. Otherwise the left side's declaration, or null,
		/// stays as the answer.
		/// </summary>
		public override void Visit(ISemanticMemberAccessExpression memberAccessExpression, Mode mode) {
			if (mode == Mode.Root) {
				memberAccessExpression.Lhs.Accept(this, mode);
				if (StorageDeclaration is IVariableDeclaration variableDeclaration && variableDeclaration.Section == Section.This) {
					memberAccessExpression.Member.Accept(this, mode);
				}
			}
			else {
				memberAccessExpression.Member.Accept(this, mode);
			}
		}

		/// <summary>
		/// The index is not visited, so `arr[i]` resolves to the storage of `arr`.
		/// </summary>
		public override void Visit(ISemanticArrayAccessExpression arrayAccessExpression, Mode mode) {
			arrayAccessExpression.Lhs.Accept(this, mode);
		}

		public enum Mode {
			Root,
			Leaf
		}
	}
}
