/*
 * For every variable in the External section of the programs, functions, class methods and
 * function blocks, this looks up a declaration of the same name in the first configuration's local
 * scope. Any match is stored as that variable's linked declaration.
 */
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;

namespace EVRARO.ST.Semantic.Builders
{
    internal static class ExternalToGlobalLinker
    {
        public static void Link([NotNull] ISemanticTree semanticTree)
        {
            // Only the first configuration is consulted, and when the tree has none, no external
            // variable is linked.
            IConfigurationDeclaration configuration = semanticTree.Configurations.FirstOrDefault();
            if (configuration == null)
            {
                return;
            }

            var methods = semanticTree.Classes.SelectMany(c => c.Methods);

            // The Cast is needed only to give Concat a common element type, so that programs,
            // functions, methods and function blocks can be walked as one sequence.
            foreach (VariableDeclaration variableDeclaration in semanticTree.Programs.Cast<IPouDeclaration>()
                                                                            .Concat(semanticTree.Functions)
                                                                            .Concat(methods)
                                                                            .Concat(semanticTree.FunctionBlocks)
                                                                            .SelectMany(s => s.Variables)
                                                                            .Where(v => v.Section == Section.External))
            {
                // The lookup uses the Local strategy on the configuration's scope. A null result
                // leaves any existing LinkedDeclaration untouched rather than clearing it.
                IVariableDeclaration declaration = configuration.LocalScope.LookupDeclaration<IVariableDeclaration>(variableDeclaration.Name, LookupStrategy.Local);
                if (declaration != null)
                {
                    variableDeclaration.LinkedDeclaration = declaration;
                }
            }
        }
    }
}
