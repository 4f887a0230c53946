/*
 * Turns a DeclarationKind into an upper-case display name built from the matching keyword, for
 * example FUNCTION_BLOCK or PROGRAM CONFIGURATION. Each kind listed in the switch gets a fixed
 * string, and any other value throws.
 */
using System;
using EVRARO.ST.Semantic.Model.Declarations;

namespace EVRARO.ST.Semantic.Extensions
{
    public static class DeclarationKindExtension
    {
        public static string Stringify(this DeclarationKind declarationKind)
        {
            switch (declarationKind)
            {
                // Ambiguous and Undefined get their own names like the other kinds rather than
                // throwing.
                case DeclarationKind.Ambiguous:
                    return "AMBIGUOUS";
                case DeclarationKind.Undefined:
                    return "UNDEFINED";
                case DeclarationKind.Configuration:
                    return "CONFIGURATION";
                case DeclarationKind.Task:
                    return "TASK";
                case DeclarationKind.ProgramConfiguration:
                    return "PROGRAM CONFIGURATION";
                case DeclarationKind.Program:
                    return "PROGRAM";
                case DeclarationKind.Class: 
                    return "CLASS";
                case DeclarationKind.Function:
                    return "FUNCTION";
                // FunctionBlock keeps an underscore, while ProgramConfiguration, EnumerationValue,
                // ReferenceType and NamedValueType put a space between words.
                case DeclarationKind.FunctionBlock: 
                    return "FUNCTION_BLOCK";
                // ScalarType is named ELEMENTARY, not after the enum member.
                case DeclarationKind.ScalarType:
                    return "ELEMENTARY";
                case DeclarationKind.Struct: 
                    return "STRUCT";
                case DeclarationKind.Array: 
                    return "ARRAY";
                case DeclarationKind.Field:
                    return "FIELD";
                case DeclarationKind.Variable: 
                    return "VARIABLE";
                // Method and MethodPrototype fall through to the same string, so the result cannot
                // tell them apart.
                case DeclarationKind.Method: 
                case DeclarationKind.MethodPrototype: 
                    return "METHOD";
                case DeclarationKind.Namespace: 
                    return "NAMESPACE";
                case DeclarationKind.Enumeration: 
                    return "ENUM";
                case DeclarationKind.EnumerationValue:
                    return "ENUM VALUE";
                case DeclarationKind.ReferenceType: 
                    return "REFERENCE TYPE";
                case DeclarationKind.Interface:
                    return "INTERFACE";
                case DeclarationKind.NamedValueType:
                    return "NAMEDVALUE TYPE";
                case DeclarationKind.NamedValue:
                    return "NAMEDVALUE";
                case DeclarationKind.String:
                    return "STRING";
                // Any kind without a case here, including a cast integer with no enum member,
                // throws ArgumentOutOfRangeException carrying that value.
                default: 
                    throw new ArgumentOutOfRangeException(nameof(declarationKind), declarationKind, null);
            }
        }
    }
}
