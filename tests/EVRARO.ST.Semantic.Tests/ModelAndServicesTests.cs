/*
 * These tests compile one shared ST source, which holds a namespace, a configuration and no
 * library settings, and check what the compiled model exposes. They cover the semantic tree's
 * declaration lists, constant evaluation, symbol and scope lookup by location, usage search,
 * declaration filtering, text generation for method stubs and calls, interface and abstract-method
 * bookkeeping, and access rules. The source is parsed and compiled once into static fields that
 * every test reads. The helpers find declarations by name and turn an offset in that source into a
 * location. Each test asserts exact strings or sequences, so their order is part of what is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AX.Text;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Expressions;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Services;
using EVRARO.ST.Semantic.Symbols;
using EVRARO.ST.Semantic.Tree;
using EVRARO.ST.Syntax.Tree;
using Xunit;

namespace EVRARO.ST.Semantic.Tests
{
    /// <summary>
    /// The semantic model, the language services, the code snippets and the OOP queries on one compiled source.
    /// </summary>
    public class ModelAndServicesTests
    {
        // The program configuration names Main through USING: the parser stand-in takes no qualified name there (NS.Main).
        private const string Source = @"NAMESPACE NS
TYPE
    Color : (Red, Green, Blue);
END_TYPE
INTERFACE IShape
    METHOD Area : REAL END_METHOD
    METHOD Name : STRING END_METHOD
END_INTERFACE
CLASS ABSTRACT Base
    VAR PUBLIC pub : INT; END_VAR
    VAR PRIVATE priv : INT; END_VAR
    VAR PROTECTED prot : INT; END_VAR
    VAR INTERNAL intl : INT; END_VAR
    METHOD PUBLIC ABSTRACT Draw END_METHOD
END_CLASS
CLASS Circle EXTENDS Base IMPLEMENTS IShape
    METHOD PUBLIC Area : REAL Area := 1.0; END_METHOD
    METHOD PUBLIC Scale : BOOL
        VAR_INPUT f : INT; END_VAR
        VAR_OUTPUT r : INT; END_VAR
        Scale := TRUE;
        prot := f;
    END_METHOD
END_CLASS
CLASS Square EXTENDS Circle IMPLEMENTS IShape
    METHOD PUBLIC Name : STRING Name := 'sq'; END_METHOD
    METHOD PUBLIC OVERRIDE Draw END_METHOD
END_CLASS
FUNCTION Add : INT
    VAR_INPUT a : INT; b : INT; END_VAR
    VAR CONSTANT k : INT := 3 * 4 + 2; END_VAR
    Add := a + b + k;
END_FUNCTION
FUNCTION_BLOCK Fb
    VAR_INPUT i : INT; END_VAR
    VAR loc : INT; END_VAR
    loc := i;
END_FUNCTION_BLOCK
TASK MyTask VAR_INPUT prio : INT; END_VAR END_TASK
PROGRAM Main
    VAR x : INT; fb : Fb; END_VAR
    x := x + 1;
    x := Add(a := x, b := 2);
END_PROGRAM
END_NAMESPACE
USING NS;
CONFIGURATION Cfg
    TASK Fast : DefaultIntervalTask := (iPriority := 2, tInterval := T#10ms);
    PROGRAM P1 WITH Fast : Main;
END_CONFIGURATION
";

        /// <summary>
        /// Parsed once and shared by every test; the file name comes from St.File, so locations
        /// built against this tree point at the compiled text.
        /// </summary>
        private static readonly ISyntaxTree Parsed = SyntaxTree.Parse(Source, St.File);
        /// <summary>
        /// Null settings; Result blocks until the compilation task finishes, so each test sees a
        /// fully compiled model.
        /// </summary>
        private static readonly Compilation Compiled = Compilation.Create(new[] { Parsed }, null).Result;
        private static ISemanticTree Tree => Compiled.GetSemanticTree();

        private static IClassDeclaration Class(string name) => Tree.Classes.Single(c => c.Name == name);
        private static IMethodDeclaration Method(string cls, string name) => Class(cls).Methods.Single(m => m.Name == name);
        private static IVariableDeclaration MainVariable(string name) => Tree.Programs.Single().Variables.Single(v => v.Name == name);
        /// <summary>
        /// The span is empty and starts at the first ordinal match of the text in Source, plus the
        /// offset. Passing another tree with the same text gives a location in a file the
        /// compilation never saw.
        /// </summary>
        private static Location At(string text, int offset = 0, ISyntaxTree tree = null) =>
            new SourceLocation((tree ?? Parsed).GetText(), new TextSpan(Source.IndexOf(text, StringComparison.Ordinal) + offset, 0));
        private static int Line(ISemanticNode node) => node.Location.GetLineSpan().StartLinePosition.Line + 1;

        [Fact]
        public void SemanticTreeListsTheDeclarationsAndTheConfiguration()
        {
            // Both diagnostics sit on the CLASS Circle line, because Circle provides neither the
            // abstract Draw of Base nor Name of IShape. They are sorted because the order in which
            // they are reported is not asserted.
            Assert.Equal(new[] { "AbstractNotImplemented@16", "InterfaceNotImplemented@16" }, Compiled.GetDiagnostics().Select(St.Describe).OrderBy(d => d));
            Assert.Equal(new[] { "NS.Add" }, Tree.Functions.Select(f => f.FullyQualifiedName));
            Assert.Equal(new[] { "NS.Fb" }, Tree.FunctionBlocks.Select(f => f.FullyQualifiedName));
            Assert.Equal(new[] { "NS.Main" }, Tree.Programs.Select(p => p.FullyQualifiedName));
            Assert.Equal(new[] { "NS.Base", "NS.Circle", "NS.Square" }, Tree.Classes.Select(c => c.FullyQualifiedName));
            Assert.Equal(new[] { "NS.IShape" }, Tree.Interfaces.Select(i => i.FullyQualifiedName));
            Assert.Equal(new[] { "NS.MyTask" }, Tree.Tasks.Select(t => t.FullyQualifiedName));
            // Named types follow source order and include the enumeration, the interface, the
            // classes and the function block, but not the function, program or task.
            Assert.Equal(new[] { "NS.Color", "NS.IShape", "NS.Base", "NS.Circle", "NS.Square", "NS.Fb" }, Tree.NamedTypes.Select(t => t.FullyQualifiedName));

            IConfigurationDeclaration cfg = Tree.Configurations.Single();
            ITaskConfigurationDeclaration fast = cfg.TaskConfigurations.Single();
            // The task configuration's type is the one named after the colon in the configuration,
            // not a task declared in the namespace.
            Assert.Equal(("Cfg", "Fast", "DefaultIntervalTask"), (cfg.Name, fast.Name, fast.Task.Type.Name));
            var init = (ISemanticStructureInitializer)fast.Initializer;
            Assert.True(init.TryGetScalarMemberValue("iPriority", out decimal priority));
            Assert.Equal(2m, priority);
            // A member the initializer does not set yields false rather than an exception.
            Assert.False(init.TryGetScalarMemberValue("iMissing", out decimal _));
            IProgramConfigurationDeclaration p1 = cfg.ProgramConfigurations.Single();
            // P1 resolves Main through USING NS to the namespaced program and links to the task
            // configuration Fast.
            Assert.Equal(("P1", "NS.Main", "Fast"), (p1.Name, p1.Program.Declaration.FullyQualifiedName, p1.Task.Name));

            // The printed signature lists the inputs and, for Scale, the output r too, but not the
            // return type.
            Assert.Equal("NS.Add(a : INT, b : INT)", Tree.Functions.Single().Type.GetPrintableSignature());
            Assert.Equal("NS.Circle.Scale(f : INT, r : INT)", Method("Circle", "Scale").Type.GetPrintableSignature());
        }

        /// <summary>
        /// Each override records the kind and name, then calls the base visit so traversal goes on
        /// as it would without the override.
        /// </summary>
        private sealed class PouNames : SemanticNodeVisitorBase<List<string>>
        {
            public override void Visit(IFunctionDeclaration d, List<string> names) { names.Add("FUNCTION " + d.Name); base.Visit(d, names); }
            public override void Visit(IFunctionBlockDeclaration d, List<string> names) { names.Add("FUNCTION_BLOCK " + d.Name); base.Visit(d, names); }
            public override void Visit(IProgramDeclaration d, List<string> names) { names.Add("PROGRAM " + d.Name); base.Visit(d, names); }
            public override void Visit(IMethodDeclaration d, List<string> names) { names.Add("METHOD " + d.Name); base.Visit(d, names); }
            public override void Visit(IMethodPrototypeDeclaration d, List<string> names) { names.Add("PROTOTYPE " + d.Name); base.Visit(d, names); }
        }

        [Fact]
        public void VisitorSubclassReachesEveryPou()
        {
            var names = new List<string>();
            Tree.GetRoot().Accept(new PouNames(), names);
            // The order follows the source: the interface prototypes first, then each class's
            // methods in class order, then the function, function block and program. Draw appears
            // twice because Base and Square each declare it.
            Assert.Equal(
                new[] { "PROTOTYPE Area", "PROTOTYPE Name", "METHOD Draw", "METHOD Area", "METHOD Scale", "METHOD Name", "METHOD Draw", "FUNCTION Add", "FUNCTION_BLOCK Fb", "PROGRAM Main" },
                names);
        }

        [Fact]
        public void ConstantExpressionsAreEvaluatedAndNonConstantOnesRefused()
        {
            var k = (ISemanticInitializerExpression)Tree.Functions.Single().Variables.Single(v => v.Name == "k").Initializer;
            Assert.True(k.Expression.IsConstant);
            // 3 * 4 + 2 is folded to 14 at compile time.
            Assert.Equal(14m, k.Expression.GetValue<decimal>());
            Assert.True(k.Expression.TryGetValue(out IExpressionEvalResult result));
            Assert.Equal((ExpressionEvalResultType.UnsignedInteger, ExpressionEvalResultsFlags.None, 14m), (result.ResultType, result.Flags, result.GetValue<decimal>()));
            // The evaluated 14 is encoded as the single byte 0x0E.
            Assert.Equal(new byte[] { 0x0E }, k.Expression.GetBytes());

            // The first binary expression under Main's instructions is x + 1, which reads the
            // variable x and so cannot be folded.
            ISemanticBinaryExpression xPlusOne = Tree.Programs.Single().Instructions.GetDescendentNodes().OfType<ISemanticBinaryExpression>().First();
            Assert.False(xPlusOne.IsConstant);
            Assert.False(xPlusOne.TryGetValue(out _));
            // GetValue throws on a non-constant expression, while TryGetValue reports the same
            // case by returning false.
            Assert.Throws<InvalidOperationException>(() => xPlusOne.GetValue<decimal>());

            ISemanticTree overflow = St.Compile(@"FUNCTION F : INT
VAR CONSTANT big : LINT := 9223372036854775807 + 1; END_VAR
F := 0;
END_FUNCTION").GetSemanticTree();
            var big = (ISemanticInitializerExpression)overflow.Functions.Single().Variables.Single(v => v.Name == "big").Initializer;
            Assert.True(big.Expression.TryGetValue(out IExpressionEvalResult wrapped));
            // long.MaxValue + 1 still evaluates, but it wraps to long.MinValue and raises the
            // IntegerOverflow flag.
            Assert.Equal((ExpressionEvalResultsFlags.IntegerOverflow, long.MinValue), (wrapped.Flags, wrapped.ReinterpretValue<long>()));
        }

        [Fact]
        public void FindDeclarationUsagesGivesTheDeclarationAndEachUse()
        {
            ILanguageService service = Compiled.GetLanguageService();
            Assert.Equal(new[] { 41, 42, 42, 43, 43 }, service.FindDeclarationUsages(MainVariable("x")).Select(Line).OrderBy(l => l));
            Assert.Equal(new[] { 29, 43 }, service.FindDeclarationUsages(Tree.Functions.Single()).Select(Line).OrderBy(l => l));
        }

        [Fact]
        public void LookupSymbolFindsTheSymbolAtALocation()
        {
            ILanguageService service = Compiled.GetLanguageService();
            // Offset 5 lands on the second x of x := x + 1.
            Assert.Equal(MainVariable("x"), service.LookupSymbol(At("x := x + 1", 5)).Declaration);
            ISymbol parameter = service.LookupSymbol(At("b := 2"));
            Assert.Equal(("b", "NS.Add.b"), (parameter.Name, parameter.Declaration.FullyQualifiedName));
            // A location in a tree the compilation does not contain resolves to no symbol.
            Assert.Null(service.LookupSymbol(At("x := x + 1", 5, SyntaxTree.Parse(Source, "other.st"))));
        }

        [Fact]
        public void LookupScopeFindsTheEnclosingPouOrFallsBackToTheGlobalScope()
        {
            ILanguageService service = Compiled.GetLanguageService();
            Assert.Equal("$ROOT.$GLOBAL.NS.Main", service.LookupScope(At("x := x + 1", 5)).FullyQualifiedName);
            Assert.Equal("$ROOT.$GLOBAL.NS.Circle.Scale", service.LookupScope(At("prot := f")).FullyQualifiedName);
            // For an unknown tree, LookupScope falls back to the global scope instead of returning
            // null.
            Assert.Equal(Tree.GlobalScope, service.LookupScope(At("x := x + 1", 5, SyntaxTree.Parse(Source, "other.st"))));
        }

        [Fact]
        public void GetDeclarationsListsTheSourceDeclarationsOrThoseTheFilterKeeps()
        {
            ILanguageService service = Compiled.GetLanguageService();
            // Without a filter, declarations come depth-first in source order, with each container
            // followed by its members, down to the configuration's task and program entries.
            Assert.Equal(
                "Namespace:NS Enumeration:Color EnumerationValue:Red EnumerationValue:Green EnumerationValue:Blue Interface:IShape MethodPrototype:Area "
                + "MethodPrototype:Name Class:Base Field:pub Field:priv Field:prot Field:intl Method:Draw Class:Circle Method:Area Method:Scale Variable:f "
                + "Variable:r Class:Square Method:Name Method:Draw Function:Add Variable:a Variable:b Variable:k FunctionBlock:Fb Variable:i Variable:loc "
                + "Task:MyTask Variable:prio Program:Main Variable:x Variable:fb Configuration:Cfg Task:Fast ProgramConfiguration:P1",
                string.Join(" ", service.GetDeclarations().Select(d => d.Kind + ":" + d.Name)));
            // The filter keeps only Method kinds, so the interface's method prototypes are left
            // out.
            Assert.Equal(
                new[] { "NS.Base.Draw", "NS.Circle.Area", "NS.Circle.Scale", "NS.Square.Name", "NS.Square.Draw" },
                service.GetDeclarations(d => d.Kind == DeclarationKind.Method).Select(d => d.FullyQualifiedName));
        }

        [Fact]
        public void Declaration2StringWritesMethodStubsAndCalls()
        {
            string nl = Environment.NewLine;
            // The stub opens with a newline and uses a four-space indent for the method, eight for
            // the VAR blocks and twelve for their entries. A blank line separates the declarations
            // from the given body.
            Assert.Equal(
                nl + "    METHOD PUBLIC Scale : BOOL" + nl
                + "        VAR_INPUT" + nl + "            f : INT;" + nl + "        END_VAR" + nl
                + "        VAR_OUTPUT" + nl + "            r : INT;" + nl + "        END_VAR" + nl
                + nl + "        Scale := TRUE;" + nl + "    END_METHOD",
                Declaration2String.ForCallable(Method("Circle", "Scale").Type, MethodModifiers.None, "Scale := TRUE;"));
            IMethodPrototypeDeclaration name = Tree.Interfaces.Single().Methods.Single(m => m.Name == "Name");
            // A prototype with no body text collapses to one line, and the Override modifier plus
            // the two-space indent replace the defaults.
            Assert.Equal(nl + "  METHOD PUBLIC OVERRIDE Name : STRING END_METHOD", Declaration2String.ForCallable(name.Type, MethodModifiers.Override, indent: "  "));

            // Inputs are bound with := and outputs with =>, each to a name equal to the
            // parameter's.
            Assert.Equal("Scale(f := f, r => r)", Declaration2String.CreateCallTo(Method("Circle", "Scale").Type));
            Assert.Equal("Add(a := a, b := b)", Declaration2String.CreateCallTo(Tree.Functions.Single().Type));
        }

        [Fact]
        public void ClassInterfaceInfoSplitsImplementedAndMissingMethods()
        {
            ClassInterfaceInfo circle = ClassInterfaceInfo.ForClassDeclaration(Class("Circle"));
            var shape = circle.Interfaces.Single();
            Assert.Equal("NS.IShape", shape.Key.FullyQualifiedName);
            // Circle's own Area satisfies IShape.Area, while Name stays unimplemented.
            Assert.Equal(new[] { "NS.IShape.Area>NS.Circle.Area" }, shape.Value.ImplementedMethods.Select(p => p.Item1.FullyQualifiedName + ">" + p.Item2.FullyQualifiedName));
            Assert.Equal(new[] { "NS.IShape.Name" }, shape.Value.NotImplementedMethods.Select(m => m.FullyQualifiedName));
            Assert.Equal(new[] { 16 }, shape.Value.ImplementationLocations.Select(l => l.GetLineSpan().StartLinePosition.Line + 1));
            var baseInfo = circle.AbstractClasses.Single();
            // Circle is concrete and leaves Base's abstract Draw unimplemented, so Base is listed
            // against it.
            Assert.Equal(("NS.Base", "NS.Base.Draw"), (baseInfo.Key.FullyQualifiedName, baseInfo.Value.NotImplementedAbstractMethods.Single().FullyQualifiedName));

            // Square inherits Area from Circle and implements Name and the abstract Draw itself
            ClassInterfaceInfo square = ClassInterfaceInfo.ForClassDeclaration(Class("Square"));
            // Area is found on the base class Circle, so inherited methods count toward the
            // interface.
            Assert.Equal(
                new[] { "NS.IShape.Area>NS.Circle.Area", "NS.IShape.Name>NS.Square.Name" },
                square.Interfaces.Single().Value.ImplementedMethods.Select(p => p.Item1.FullyQualifiedName + ">" + p.Item2.FullyQualifiedName));
            Assert.Empty(square.Interfaces.Single().Value.NotImplementedMethods);
            Assert.Empty(square.AbstractClasses);

            // an abstract class owes nothing
            Assert.Empty(ClassInterfaceInfo.ForClassDeclaration(Class("Base")).AbstractClasses);
        }

        [Fact]
        public void AccessibilityFollowsTheAccessModifierAndTheContext()
        {
            INamespaceDeclaration ns = Tree.Namespaces.Single(n => n.Name == "NS");
            INamespaceDeclaration global = Tree.Namespaces.Single(n => n.Name != "NS");
            var contexts = new[]
            {
                new ContextData(Tree.Programs.Single().LocalScope, ns),     // same namespace, outside the class
                new ContextData(Method("Circle", "Scale").LocalScope, ns),  // a method of a derived class
                new ContextData(Class("Base").LocalScope, ns),              // the class itself
                new ContextData(Tree.Configurations.Single().LocalScope, global), // outside the namespace
            };
            // One character per context, in the array's order: Main, Circle.Scale, Base, then the
            // configuration.
            string Row(IDeclaration d) => string.Concat(contexts.Select(c => AccessibilityEvaluator.IsAccessibleInContext(d.Symbol, c) ? "+" : "-"));

            IReadOnlyList<IFieldDeclaration> fields = Class("Base").Fields;
            Assert.Equal(
                new[] { "pub ++++", "priv --+-", "prot -++-", "intl +++-" },
                fields.Select(f => $"{f.Name} {Row(f)}"));

            // of a FUNCTION_BLOCK only the inputs and outputs are visible outside it
            IFunctionBlockDeclaration fb = Tree.FunctionBlocks.Single();
            // Checked from Main's context only, which lies in the same namespace as Fb.
            string FromMain(string name) => AccessibilityEvaluator.IsAccessibleInContext(fb.Variables.Single(v => v.Name == name).Symbol, contexts[0]) ? "+" : "-";
            Assert.Equal("+-", FromMain("i") + FromMain("loc"));
        }
    }
}
