/*
 * Runs the semantic checker on pairs of Structured Text sources, one wrong and one right, for each
 * family of rules: declarations, types and expressions, statements, object orientation,
 * configurations, and feature flags. A wrong source must give exactly the listed code@line
 * entries, so any extra or missing diagnostic fails the test. A right source must give none. The
 * last test compiles one source under three settings to show that flags remove errors and options
 * add hints.
 */
using System.Linq;
using Xunit;

namespace EVRARO.ST.Semantic.Tests
{
    /// <summary>
    /// The semantic checks, family by family: a wrong source gets each diagnostic at its line, the right source gets none.
    /// </summary>
    public class ChecksTests
    {
        [Fact]
        public void DeclarationsAndNames()
        {
            const string wrong = @"FUNCTION_BLOCK Fb
VAR_INPUT i : INT; END_VAR
END_FUNCTION_BLOCK
FUNCTION F : INT
VAR_INPUT a : INT; END_VAR
VAR
    a : INT;
    k : INT := 'abc';
END_VAR
VAR CONSTANT
    c : INT;
END_VAR
VAR_TEMP
    t : Fb;
END_VAR
F := unknown;
END_FUNCTION";
            // The input a and the local a collide, which is reported on both declarations (5, 7).
            // The INT k gets a string (8), the constant c has no initializer (11), a function
            // block sits in VAR_TEMP (14), and unknown is undeclared (16). Entries are listed in
            // text order, not line order, because Assert.Equal compares sequences.
            Assert.Equal(
                new[] { "DuplicateName@5", "DuplicateName@7", "InvalidAccess@11", "TypeMismatch@8", "UnresolvedName@16", "UnsupportedType@14" },
                St.Diagnostics(wrong));

            const string right = @"FUNCTION_BLOCK Fb
VAR_INPUT i : INT; END_VAR
END_FUNCTION_BLOCK
FUNCTION F : INT
VAR_INPUT a : INT; END_VAR
VAR
    k : STRING := 'abc';
END_VAR
VAR CONSTANT
    c : INT := 3;
END_VAR
F := a + c;
END_FUNCTION
FUNCTION Sum : INT
VAR_IN_OUT a : ARRAY[*] OF INT; END_VAR
Sum := 1;
END_FUNCTION
FUNCTION Sum : INT
VAR_INPUT b : ARRAY[0..3] OF INT; END_VAR
Sum := 2;
END_FUNCTION";
            // Sum is declared twice, once with an ARRAY[*] in-out and once with a fixed array
            // input, and neither declaration is expected to draw a diagnostic.
            Assert.Empty(St.Diagnostics(right));

            // an ambiguous name in a call argument is reported like one anywhere else
            const string ambiguous = @"USING A;
USING B;
NAMESPACE A TYPE E : (X, Y); END_TYPE END_NAMESPACE
NAMESPACE B TYPE E : (X, Y); END_TYPE END_NAMESPACE
FUNCTION G : INT
VAR_INPUT a : INT; END_VAR
G := G(a := E#X);
END_FUNCTION";
            Assert.Equal(new[] { "AmbiguousDeclaration@7", "UnresolvedName@7" }, St.Diagnostics(ambiguous));
        }

        [Fact]
        public void TypesAndExpressions()
        {
            const string wrong = @"TYPE
    Point : STRUCT x : INT; y : INT; END_STRUCT;
    Grid : ARRAY[1..2] OF ARRAY[1..2] OF INT;
END_TYPE
FUNCTION_BLOCK Fb
VAR_INPUT i : INT; END_VAR
END_FUNCTION_BLOCK
FUNCTION G : INT
VAR_INPUT a : INT; END_VAR
G := a;
END_FUNCTION
PROGRAM P
VAR pt : Point; b : BOOL; r : REAL; fb : Fb; END_VAR
pt.x := TRUE;
b := b + 1;
r := G(a := r);
fb(i := 1, I := 2);
fb(1, 2);
END_PROGRAM
FUNCTION Idx : INT
VAR a : ARRAY[0..9, 100..199] OF INT; r : REAL; END_VAR
Idx := a[r, 150] + a[10, 99];
END_FUNCTION
CONFIGURATION Cfg PROGRAM Main : P; END_CONFIGURATION";
            Assert.Equal(
                new[]
                {
                    "AmbiguousDeclaration@16", "InvalidAccess@22", "InvalidAccess@22", "Parameters@17", "Parameters@17", "Parameters@18",
                    "TypeMismatch@14", "TypeMismatch@15", "TypeMismatch@22", "UnsupportedType@3",
                },
                St.Diagnostics(wrong));

            const string right = @"TYPE
    Point : STRUCT x : INT; y : INT; END_STRUCT;
    Grid : ARRAY[1..2, 1..2] OF INT;
    Node : STRUCT next : REF_TO List; END_STRUCT;
    List : STRUCT head : Node; END_STRUCT;
END_TYPE
FUNCTION_BLOCK Fb
VAR_INPUT i : INT; END_VAR
END_FUNCTION_BLOCK
FUNCTION G : INT
VAR_INPUT a : INT; END_VAR
G := a;
END_FUNCTION
PROGRAM P
VAR pt : Point; g : Grid; b : BOOL; r : REAL; fb : Fb; END_VAR
pt.x := 1;
b := b AND pt.y > 2;
g[1, 2] := G(a := pt.x);
r := G(3);
fb(i := 1);
fb(2);
END_PROGRAM
FUNCTION Idx : DINT
VAR_IN_OUT arr : ARRAY[*] OF INT; END_VAR
VAR a : ARRAY[0..9, 100..199] OF INT; END_VAR
Idx := UBOUND(arr, 1) - LBOUND(arr, 1) + a[9, 150];
END_FUNCTION
CONFIGURATION Cfg PROGRAM Main : P; END_CONFIGURATION";
            // Accepted here: a two-dimensional array, Node and List referring to each other
            // through REF_TO, an INT result assigned to REAL, one positional argument, and
            // UBOUND/LBOUND on an ARRAY[*] in-out.
            Assert.Empty(St.Diagnostics(right));
        }

        [Fact]
        public void StatementsAndControlFlow()
        {
            const string wrong = @"FUNCTION H : INT
H := F();
END_FUNCTION
FUNCTION F : INT
VAR i : INT; r : REAL; END_VAR
IF i THEN F := 1; END_IF;
CASE r OF 1: i := 1; END_CASE;
CASE i OF 1..5: i := 1; 3: i := 2; END_CASE;
FOR r := 1 TO 10 DO i := 1; END_FOR;
EXIT;
i + 1;
F := H();
END_FUNCTION
FUNCTION_BLOCK Fb
VAR_INPUT i : INT; END_VAR
EXIT;
END_FUNCTION_BLOCK";
            // H and F call each other, so both headers get Recursive (1, 4). An INT IF condition
            // (6), a REAL CASE selector (7) and a REAL FOR counter (9) are mismatches. The range
            // 1..5 overlaps the label 3 (8). EXIT outside a loop fails in a function (10) and in a
            // function block (16). The expression i + 1 on its own is not a statement (11).
            Assert.Equal(
                new[]
                {
                    "InvalidCaseListElement@8", "InvalidStatement@11", "Recursive@1", "Recursive@4", "TypeMismatch@6", "TypeMismatch@7",
                    "TypeMismatch@9", "UnresolvedJump@10", "UnresolvedJump@16",
                },
                St.Diagnostics(wrong));

            const string right = @"FUNCTION H : INT
H := 1;
END_FUNCTION
FUNCTION F : INT
VAR i : INT; r : REAL; END_VAR
IF i > 0 THEN F := 1; ELSIF i < 0 THEN F := -1; ELSE F := 0; END_IF;
CASE i OF 1..5: i := 1; 6, 7: i := 2; ELSE i := 3; END_CASE;
FOR i := 1 TO 10 BY 2 DO
    IF i = 5 THEN EXIT; END_IF;
END_FOR;
WHILE i < 10 DO i := i + 1; CONTINUE; END_WHILE;
REPEAT i := i - 1; UNTIL i = 0 END_REPEAT;
F := H();
END_FUNCTION";
            Assert.Empty(St.Diagnostics(right));
        }

        [Fact]
        public void ClassesInterfacesMethodsAndAccess()
        {
            const string wrong = @"INTERFACE I
METHOD M : INT END_METHOD
END_INTERFACE
CLASS FINAL Base
VAR PRIVATE secret : INT; END_VAR
METHOD PUBLIC N : INT N := 1; END_METHOD
END_CLASS
CLASS Derived EXTENDS Base IMPLEMENTS I
METHOD PUBLIC N : INT N := 2; END_METHOD
END_CLASS
CLASS ABSTRACT Shape
METHOD PUBLIC ABSTRACT Area : REAL END_METHOD
END_CLASS
CLASS Square EXTENDS Shape
END_CLASS
PROGRAM P
VAR b : Base; x : INT; END_VAR
x := b.secret;
END_PROGRAM
CONFIGURATION Cfg PROGRAM Main : P; END_CONFIGURATION";
            // Derived extends the FINAL Base and lacks M of I (8), and it redefines N without
            // OVERRIDE (9). Square leaves the abstract Area unimplemented (14). Reading the
            // PRIVATE secret is InvalidAccess (18).
            Assert.Equal(
                new[]
                {
                    "AbstractNotImplemented@14", "ExtendingFinalClass@8", "InterfaceNotImplemented@8", "InvalidAccess@18", "MissingOverride@9",
                },
                St.Diagnostics(wrong));

            const string right = @"INTERFACE I
METHOD M : INT END_METHOD
END_INTERFACE
CLASS Base
VAR PUBLIC shown : INT; END_VAR
METHOD PUBLIC N : INT N := 1; END_METHOD
END_CLASS
CLASS Derived EXTENDS Base IMPLEMENTS I
METHOD PUBLIC OVERRIDE N : INT N := 2; END_METHOD
METHOD PUBLIC M : INT M := SUPER.N(); END_METHOD
END_CLASS
CLASS ABSTRACT Shape
METHOD PUBLIC ABSTRACT Area : REAL END_METHOD
END_CLASS
CLASS Square EXTENDS Shape
METHOD PUBLIC OVERRIDE Area : REAL Area := 4.0; END_METHOD
END_CLASS
INTERFACE I0 END_INTERFACE
INTERFACE IX END_INTERFACE
INTERFACE I1 EXTENDS I0 END_INTERFACE
INTERFACE I2 EXTENDS I0, IX END_INTERFACE
INTERFACE I3 EXTENDS I1, I2 END_INTERFACE
PROGRAM P
VAR b : Derived; x : INT; i3 : I3; ix : IX; END_VAR
x := b.shown + b.M();
ix := i3;
END_PROGRAM
CONFIGURATION Cfg PROGRAM Main : P; END_CONFIGURATION";
            // I3 reaches I0 through both I1 and I2, and an I3 value may be assigned to an IX
            // variable.
            Assert.Empty(St.Diagnostics(right));
        }

        [Fact]
        public void ConfigurationAndTasks()
        {
            const string wrong = @"PROGRAM P END_PROGRAM
PROGRAM Unused END_PROGRAM
FUNCTION F : INT F := 1; END_FUNCTION
CONFIGURATION C
TASK T1(INTERVAL := T#10ms, PRIORITY := 30);
PROGRAM p1 WITH T1 : P;
PROGRAM f1 WITH T1 : F;
END_CONFIGURATION
CONFIGURATION C2 END_CONFIGURATION";
            // PRIORITY 30 is refused while 3 passes (5). A FUNCTION cannot be a program instance
            // (7). A second configuration is too many (9). The never-instanced program Unused gets
            // an entry with code None (2).
            Assert.Equal(
                new[] { "None@2", "TooManyConfigurations@9", "UnsupportedConstant@5", "UnsupportedType@7" },
                St.Diagnostics(wrong));
            Assert.Equal(new[] { "NoConfiguration" }, St.Compile("FUNCTION F : INT F := 1; END_FUNCTION").GetDiagnostics().Select(St.Describe));

            const string right = @"PROGRAM P END_PROGRAM
CONFIGURATION C
TASK T1(INTERVAL := T#10ms, PRIORITY := 3);
PROGRAM p1 WITH T1 : P;
END_CONFIGURATION";
            Assert.Empty(St.Diagnostics(right));
        }
        [Fact]
        public void FeatureFlagsAndOptions()
        {
            const string source = @"FUNCTION EXTERN E : INT
VAR_INPUT a : INT; END_VAR
END_FUNCTION
FUNCTION F : INT
VAR_INPUT
    {io} sensor : BOOL;
END_VAR
VAR_OUTPUT o : INT; END_VAR
VAR r1 : REF_TO INT; r2 : REF_TO INT; i : INT; d : DINT; END_VAR
ASM ""x86"" { nop } END_ASM
r1 :=& r2;
d := TO_DINT(i);
END_FUNCTION";
            // Without flags, the EXTERN function (1), the {io} attribute (6), the ASM block (10)
            // and the :=& assignment (11) each get UnsupportedType.
            Assert.Equal(
                new[] { "UnsupportedType@1", "UnsupportedType@10", "UnsupportedType@11", "UnsupportedType@6" },
                St.Diagnostics(source));

            var allFeatures = FeatureFlags.Asm | FeatureFlags.ExternFunctions | FeatureFlags.UnsafeAssignment | FeatureFlags.SymbolicIo;
            Assert.Empty(St.Diagnostics(source, St.Settings(allFeatures)));
            Assert.Equal(
                new[] { "None@1", "None@4", "None@8", "Redundant@12" },
                St.Diagnostics(source, St.Settings(allFeatures, SemanticOptions.EnableHints | SemanticOptions.WarnNotAssignedOutputs)));
        }
    }
}
