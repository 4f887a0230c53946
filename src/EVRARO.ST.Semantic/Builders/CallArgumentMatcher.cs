using System;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;

using System.Linq;

namespace EVRARO.ST.Semantic.Builders
{
	/// <summary>
	/// Decides whether an argument list fits a callable's parameters. It also reports how many
	/// implicit conversions were needed and how many parameters fall back to defaults.
	/// </summary>
	internal static class CallArgumentMatcher
	{
		/// <summary>
		/// Does the check precisely and counts the implicit conversions.
		/// Formal calls by definition pass every argument
		/// explicitly by name, the parameters left unmatched are counted as defaults.
		/// </summary>
		public static bool MatchFormalCall([NotNull]ISemanticParameterList arguments, [NotNull]ICallableTypeDeclaration callableType,
			out uint implicitConversions, out uint defaultParamCount)
		{
			// The count starts at all parameters and drops by one for each assignable named
			// argument. Whatever remains is the number of parameters left to defaults.
			defaultParamCount = (uint) callableType.Parameters.Count;
			implicitConversions = 0;

			foreach (var actualParam in arguments)
			{
				// A name with no matching parameter ends the whole match with false.
				var formalParam = callableType.GetParameter(actualParam.Parameter.Name);
				// if there is a formal parameter with that name.
				if (formalParam != null)
				{
					// If the actual argument assignment is valid
					var isAssignableMatch = IsAssignable(formalParam, actualParam.Argument, out bool hadImplicitConversion);
					defaultParamCount = isAssignableMatch ? defaultParamCount - 1 : defaultParamCount;

					if (hadImplicitConversion)
					{
						implicitConversions += 1;
					}
					// continue. Else cancel this matching attempt immediately
					if (isAssignableMatch)
						continue;

					return false;
				}

				return false;
			}

			// Each argument of the formal call has been matched by name.
			// It may be the case that there are unmatched optional parameters.
			// This is allowed for the formal call, so we return true.
			return true;
		}
		
		/// <summary>
		/// Does the check precisely and counts the implicit conversions.
		/// Informal calls by definition have to optionally pass a prefix
		/// list of explicti parameters, where optional parameters are
		/// left out. To indicate the parameter order which isnt passed
		/// we count the number of parameters to expect.
		/// </summary>
		public static bool MatchInformalCall([NotNull]ISemanticParameterList arguments, [NotNull]ICallableTypeDeclaration callableType, out uint implicitConversions, out uint defaultParamCount)
		{
			defaultParamCount = (uint)callableType.Parameters.Count;
			implicitConversions = 0;

			// More positional arguments than parameters can never match.
			if (arguments.Count() > callableType.Parameters.Count)
			{
				return false;
			}

			// Zip pairs the lists by position and stops at the shorter one, so omitted trailing
			// parameters stay counted. The match only succeeds if nothing is left. Example: with 3
			// parameters and 2 arguments the count ends at 1, so the result is false.
			foreach (var (formalParam, actualParam) in 
				callableType.Parameters.Zip(arguments, (formal, actual) => (formal, actual)))
			{
				var isAssignableMatch = IsAssignable(formalParam, actualParam.Argument, out var hadImplicitConversion);
				if (hadImplicitConversion)
					implicitConversions += 1;

				// Count the provided parameters
				defaultParamCount -= 1;

				if (!isAssignableMatch)
					return false;
			}

			// Make sure all parameters have been provided
			return defaultParamCount == 0;
		}

		/// <summary>
		/// Evaluates whether the provided argument is assignable to the parameter of the formal call. 
		/// </summary>
		private static bool IsAssignable([NotNull]IVariableDeclaration formalParam, [NotNull]ISemanticExpression argument, out bool hadImplicitConversion)
		{
			hadImplicitConversion = false;

			// Equal types return before the section rules and are not counted as an implicit
			// conversion.
			if (argument.Type.IsEqualType(formalParam.Type))
				return true;

			bool isAssignableMatch = false;
			switch (formalParam.Section)
			{
				// [9.3] In-Out variables must be exactly matched by the supplied argument
				case Section.InOut:
					// For InOut and Output, types must be assignable in both directions unless the
					// parameter is ARRAY[*].
					if (formalParam.Type is IArrayTypeDeclaration arrayType && arrayType.IsArrayStar)
						// InOut declarator + (ARRAY[*]) means parameter is passed as if it is ANY.
						isAssignableMatch = argument.Type.IsAssignableTo(formalParam.Type);
					else
						isAssignableMatch = formalParam.Type.IsAssignableTo(argument.Type) && argument.Type.IsAssignableTo(formalParam.Type);

					break;
				case Section.Input:
					// Arguments are directly treated as assigned to the parameter
					isAssignableMatch = argument.Type.IsAssignableTo(formalParam.Type);
					break;
				case Section.Output:
					// [9.5.2] ARRAY[*] (often used with STRING) rule: pointers to array elements and whole arrays 
					// passed as arguments are also ARRAY[*]
					if (formalParam.Type is IArrayTypeDeclaration outputArrayType && outputArrayType.IsArrayStar)
						isAssignableMatch = argument.Type.IsAssignableTo(formalParam.Type);
					else
						isAssignableMatch = formalParam.Type.IsAssignableTo(argument.Type) && argument.Type.IsAssignableTo(formalParam.Type);
					break;
				// These sections never accept an argument, so the result stays false.
				case Section.Static:
				case Section.Temp:
				case Section.External:
				case Section.Global:
				case Section.Return:
				case Section.This:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Equal types already returned above, so every match that reaches here is counted as
			// an implicit conversion.
			hadImplicitConversion = isAssignableMatch;
			return isAssignableMatch;
		}
	}
}
