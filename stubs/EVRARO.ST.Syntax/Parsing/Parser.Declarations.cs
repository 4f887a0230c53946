// Stand-in for the declaration part of the ST parser of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using AX.Text.Diagnostics;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Syntax.Parsing
{
    internal sealed partial class Parser
    {
        public CompilationUnitSyntax ParseCompilationUnit()
        {
            this.Begin();
            var members = this.ParseMembers(SyntaxKind.EndOfFile);
            return this.End(new CompilationUnitSyntax { Members = members });
        }

        private List<ISyntaxNode> ParseMembers(int endKind)
        {
            var members = new List<ISyntaxNode>();
            while (!this.At(SyntaxKind.EndOfFile) && !this.At(endKind))
            {
                var member = this.ParseTopItem();
                if (member != null) members.Add(member);
            }

            return members;
        }

        private ISyntaxNode ParseTopItem()
        {
            switch (this.Kind)
            {
                case SyntaxKind.UsingKeyword:
                    return this.ParseUsingDirective();
                case SyntaxKind.NamespaceKeyword:
                    return this.ParseNamespace();
                case SyntaxKind.ConfigurationKeyword:
                    return this.ParseConfiguration();
                case SyntaxKind.TaskKeyword:
                    return this.ParseTaskDeclaration();
                case SyntaxKind.ProgramKeyword:
                    return this.ParseProgram();
                case SyntaxKind.FunctionKeyword:
                    return this.PeekKind(1) == SyntaxKind.ExternModifierKeyword ? (ISyntaxNode)this.ParseExternFunction() : this.ParseFunction();
                case SyntaxKind.FunctionBlockKeyword:
                    return this.ParseFunctionBlock();
                case SyntaxKind.ClassKeyword:
                    return this.ParseClass();
                case SyntaxKind.InterfaceKeyword:
                    return this.ParseInterface();
                case SyntaxKind.TypeKeyword:
                    return this.ParseTypeSection();
                default:
                    this.Error("Declaration expected.");
                    this.Next();
                    this.SkipUntil(IsTopLevelStart);
                    return null;
            }
        }

        #region Names, usings, namespaces, modifiers

        private IQualifiedNameSyntax ParseQualifiedName()
        {
            this.Begin();
            var identifiers = new List<ISyntaxToken>();
            var first = this.ExpectName("Name");
            if (first != null)
            {
                identifiers.Add(first);
                while (this.At(SyntaxKind.Dot) && this.PeekKind(1) == SyntaxKind.Identifier)
                {
                    this.Next();
                    identifiers.Add(this.Next());
                }
            }

            return this.End(new QualifiedNameSyntax { Identifiers = identifiers });
        }

        private IQualifiedIdentifierListSyntax ParseQualifiedIdentifierList()
        {
            this.Begin();
            var elements = new List<IQualifiedIdentifierListElementSyntax>();
            do
            {
                this.Begin();
                var name = this.ParseQualifiedName();
                elements.Add(this.End(new QualifiedIdentifierListElementSyntax { Name = name }));
            }
            while (this.Optional(SyntaxKind.Comma) != null);

            return this.End(new QualifiedIdentifierListSyntax { ListElements = elements });
        }

        private IUsingDirectiveSyntax ParseUsingDirective()
        {
            this.Begin();
            this.Next();
            var list = this.ParseQualifiedIdentifierList();
            this.Expect(SyntaxKind.Semicolon, "';'");
            return this.End(new UsingDirectiveSyntax { QualifiedIdentifierList = list });
        }

        private INamespaceDeclarationSyntax ParseNamespace()
        {
            this.Begin();
            this.Next();
            var name = this.ParseQualifiedName();
            var members = this.ParseMembers(SyntaxKind.EndNamespaceKeyword);
            this.Expect(SyntaxKind.EndNamespaceKeyword, "END_NAMESPACE");
            return this.End(new NamespaceDeclarationSyntax { Name = name, Members = members });
        }

        private IAccessModifierSyntax ParseAccessModifier()
        {
            this.Begin();
            var keyword = this.Next();
            return this.End(new AccessModifierSyntax { ModifierKeyword = keyword });
        }

        /// <summary>
        /// The USING directives and VAR sections of a POU header, in any order.
        /// </summary>
        private void ParsePouDeclarations(List<IUsingDirectiveSyntax> usings, List<IVarDeclarationSectionSyntax> sections)
        {
            while (true)
            {
                if (this.At(SyntaxKind.UsingKeyword))
                {
                    var usingDirective = this.ParseUsingDirective();
                    if (usings != null)
                    {
                        usings.Add(usingDirective);
                    }
                    else
                    {
                        this.ReportAt(usingDirective, "USING is not allowed here.");
                    }
                }
                else if (Keywords.IsVarSection(this.Kind))
                {
                    sections.Add(this.ParseVarSection());
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Reports a syntax error on a whole node that was read but is not allowed where it stands.
        /// </summary>
        private void ReportAt(ISyntaxNode node, string message)
        {
            if (node is SyntaxNode syntaxNode) syntaxNode.HasError = true;
            this.diagnostics.Add(new Diagnostic(node.Location, message, DiagnosticSeverity.Error, DiagnosticCodes.Syntax));
        }

        /// <summary>
        /// When the end keyword of a container is not next, reports it and skips to it (or to the next declaration).
        /// </summary>
        private void RecoverTo(int endKind, string what, bool stopAtMethod = false)
        {
            if (this.At(endKind) || this.At(SyntaxKind.EndOfFile) || IsTopLevelStart(this.Kind)) return;
            if (stopAtMethod && (this.At(SyntaxKind.MethodKeyword) || this.At(SyntaxKind.EndClassKeyword))) return;
            this.Error($"{what} expected.");
            this.SkipUntil(k => k == endKind || IsTopLevelStart(k) || (stopAtMethod && (k == SyntaxKind.MethodKeyword || k == SyntaxKind.EndClassKeyword)));
        }

        private ITypeSyntax ParseOptionalReturnType()
        {
            return this.Optional(SyntaxKind.Colon) != null ? this.ParseTypeSpec() : null;
        }

        #endregion

        #region POUs

        private IProgramDeclarationSyntax ParseProgram()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var name = this.ExpectName("Program name");
            var usings = new List<IUsingDirectiveSyntax>();
            var sections = new List<IVarDeclarationSectionSyntax>();
            this.ParsePouDeclarations(usings, sections);
            var body = this.ParseCodeBody();
            this.RecoverTo(SyntaxKind.EndProgramKeyword, "Statement or END_PROGRAM");
            this.Expect(SyntaxKind.EndProgramKeyword, "END_PROGRAM");
            return this.End(new ProgramDeclarationSyntax
            {
                Pragmas = pragmas, Name = name, UsingDirectives = usings, Declarations = sections, CodeBody = body,
            });
        }

        private IFunctionDeclarationSyntax ParseFunction()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var access = Keywords.IsAccessModifier(this.Kind) ? this.ParseAccessModifier() : null;
            var name = this.ExpectName("Function name");
            var returnType = this.ParseOptionalReturnType();
            var usings = new List<IUsingDirectiveSyntax>();
            var sections = new List<IVarDeclarationSectionSyntax>();
            this.ParsePouDeclarations(usings, sections);
            var body = this.ParseCodeBody();
            this.RecoverTo(SyntaxKind.EndFunctionKeyword, "Statement or END_FUNCTION");
            this.Expect(SyntaxKind.EndFunctionKeyword, "END_FUNCTION");
            return this.End(new FunctionDeclarationSyntax
            {
                Pragmas = pragmas, AccessModifier = access, Name = name, ReturnType = returnType, UsingDirectives = usings,
                Declarations = sections, CodeBody = body,
            });
        }

        private IExternFunctionDeclarationSyntax ParseExternFunction()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            this.Next();
            var access = Keywords.IsAccessModifier(this.Kind) ? this.ParseAccessModifier() : null;
            var name = this.ExpectName("Function name");
            var returnType = this.ParseOptionalReturnType();
            var sections = new List<IVarDeclarationSectionSyntax>();
            this.ParsePouDeclarations(null, sections);
            if (!this.At(SyntaxKind.EndFunctionKeyword))
            {
                this.Error("END_FUNCTION expected (an EXTERN function has no body).");
                this.SkipUntil(k => k == SyntaxKind.EndFunctionKeyword || IsTopLevelStart(k));
            }

            this.Expect(SyntaxKind.EndFunctionKeyword, "END_FUNCTION");
            return this.End(new ExternFunctionDeclarationSyntax
            {
                Pragmas = pragmas, AccessModifier = access, Name = name, ReturnType = returnType, Declarations = sections,
            });
        }

        private IFunctionBlockDeclarationSyntax ParseFunctionBlock()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var access = Keywords.IsAccessModifier(this.Kind) ? this.ParseAccessModifier() : null;
            if (this.At(SyntaxKind.FinalKeyword) || this.At(SyntaxKind.AbstractKeyword))
            {
                this.Error("FINAL and ABSTRACT are not supported for function blocks; use a CLASS.");
                this.Next();
            }

            var name = this.ExpectName("Function block name");
            if (this.At(SyntaxKind.ExtendsKeyword) || this.At(SyntaxKind.ImplementsKeyword))
            {
                this.Error("EXTENDS and IMPLEMENTS are not supported for function blocks; use a CLASS.");
                this.SkipUntil(k => k == SyntaxKind.UsingKeyword || Keywords.IsVarSection(k) || IsStatementListStop(k) || IsStatementStart(k));
            }

            var usings = new List<IUsingDirectiveSyntax>();
            var sections = new List<IVarDeclarationSectionSyntax>();
            this.ParsePouDeclarations(usings, sections);
            while (this.At(SyntaxKind.MethodKeyword))
            {
                this.Error("Methods are not supported in function blocks; use a CLASS.");
                this.SkipUntil(k => k == SyntaxKind.EndMethodKeyword || k == SyntaxKind.EndFunctionBlockKeyword || IsTopLevelStart(k));
                this.Optional(SyntaxKind.EndMethodKeyword);
            }

            var body = this.ParseCodeBody();
            this.RecoverTo(SyntaxKind.EndFunctionBlockKeyword, "Statement or END_FUNCTION_BLOCK");
            this.Expect(SyntaxKind.EndFunctionBlockKeyword, "END_FUNCTION_BLOCK");
            return this.End(new FunctionBlockDeclarationSyntax
            {
                Pragmas = pragmas, AccessModifier = access, Name = name, UsingDirectives = usings, Declarations = sections, CodeBody = body,
            });
        }

        private IClassDeclarationSyntax ParseClass()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            IAccessModifierSyntax access = null;
            SyntaxToken finalKeyword = null;
            SyntaxToken abstractKeyword = null;
            while (true)
            {
                if (Keywords.IsAccessModifier(this.Kind) && access == null) access = this.ParseAccessModifier();
                else if (this.At(SyntaxKind.FinalKeyword) && finalKeyword == null) finalKeyword = this.Next();
                else if (this.At(SyntaxKind.AbstractKeyword) && abstractKeyword == null) abstractKeyword = this.Next();
                else break;
            }

            var name = this.ExpectName("Class name");
            IQualifiedNameSyntax baseClass = null;
            if (this.Optional(SyntaxKind.ExtendsKeyword) != null)
            {
                baseClass = this.ParseQualifiedName();
            }

            IImplementsListSyntax implementsList = null;
            if (this.At(SyntaxKind.ImplementsKeyword))
            {
                this.Begin();
                this.Next();
                var list = this.ParseQualifiedIdentifierList();
                implementsList = this.End(new ImplementsListSyntax { QualifiedIdentifierList = list });
            }

            var usings = new List<IUsingDirectiveSyntax>();
            var declarations = new List<ISyntaxNode>();
            while (true)
            {
                if (this.At(SyntaxKind.UsingKeyword))
                {
                    usings.Add(this.ParseUsingDirective());
                }
                else if (Keywords.IsVarSection(this.Kind))
                {
                    declarations.Add(this.ParseVarSection());
                }
                else if (this.At(SyntaxKind.MethodKeyword))
                {
                    declarations.Add(this.ParseMethod());
                }
                else if (!this.At(SyntaxKind.EndClassKeyword) && !IsTopLevelStart(this.Kind) && !IsPouEnd(this.Kind))
                {
                    this.Error("METHOD, VAR section or END_CLASS expected.");
                    this.Next();
                    this.SkipUntil(k => k == SyntaxKind.MethodKeyword || k == SyntaxKind.UsingKeyword || Keywords.IsVarSection(k) || IsPouEnd(k) || IsTopLevelStart(k));
                }
                else
                {
                    break;
                }
            }

            this.Expect(SyntaxKind.EndClassKeyword, "END_CLASS");
            return this.End(new ClassDeclarationSyntax
            {
                Pragmas = pragmas, AccessModifier = access, FinalKeyword = finalKeyword, AbstractKeyword = abstractKeyword, Name = name,
                BaseClassName = baseClass, ImplementsList = implementsList, UsingDirectives = usings, Declarations = declarations,
            });
        }

        private ISyntaxNode ParseMethod()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            IAccessModifierSyntax access = null;
            SyntaxToken finalKeyword = null;
            SyntaxToken abstractKeyword = null;
            SyntaxToken overrideKeyword = null;
            while (true)
            {
                if (Keywords.IsAccessModifier(this.Kind) && access == null) access = this.ParseAccessModifier();
                else if (this.At(SyntaxKind.FinalKeyword) && finalKeyword == null) finalKeyword = this.Next();
                else if (this.At(SyntaxKind.AbstractKeyword) && abstractKeyword == null) abstractKeyword = this.Next();
                else if (this.At(SyntaxKind.OverrideKeyword) && overrideKeyword == null) overrideKeyword = this.Next();
                else break;
            }

            var name = this.ExpectName("Method name");
            var returnType = this.ParseOptionalReturnType();
            var usings = new List<IUsingDirectiveSyntax>();
            var sections = new List<IVarDeclarationSectionSyntax>();

            if (abstractKeyword != null)
            {
                this.ParsePouDeclarations(null, sections);
                if (!this.At(SyntaxKind.EndMethodKeyword))
                {
                    this.Error("END_METHOD expected (an ABSTRACT method has no body).");
                    this.SkipUntil(k => k == SyntaxKind.EndMethodKeyword || k == SyntaxKind.MethodKeyword || IsPouEnd(k) || IsTopLevelStart(k));
                }

                this.Expect(SyntaxKind.EndMethodKeyword, "END_METHOD");
                return this.End(new AbstractMethodDeclarationSyntax
                {
                    Pragmas = pragmas, AccessModifier = access, Name = name, ReturnType = returnType,
                    Declarations = sections,
                });
            }

            this.ParsePouDeclarations(usings, sections);
            var body = this.ParseCodeBody();
            this.RecoverTo(SyntaxKind.EndMethodKeyword, "Statement or END_METHOD", true);
            this.Expect(SyntaxKind.EndMethodKeyword, "END_METHOD");
            return this.End(new MethodDeclarationSyntax
            {
                Pragmas = pragmas, AccessModifier = access, FinalKeyword = finalKeyword, OverrideKeyword = overrideKeyword, Name = name,
                ReturnType = returnType, UsingDirectives = usings, Declarations = sections, CodeBody = body,
            });
        }

        private IInterfaceDeclarationSyntax ParseInterface()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var access = Keywords.IsAccessModifier(this.Kind) ? this.ParseAccessModifier() : null;
            var name = this.ExpectName("Interface name");
            IExtendsListSyntax extendsList = null;
            if (this.At(SyntaxKind.ExtendsKeyword))
            {
                this.Begin();
                this.Next();
                var list = this.ParseQualifiedIdentifierList();
                extendsList = this.End(new ExtendsListSyntax { QualifiedIdentifierList = list });
            }

            var usings = new List<IUsingDirectiveSyntax>();
            var prototypes = new List<IMethodPrototypeDeclarationSyntax>();
            while (true)
            {
                if (this.At(SyntaxKind.UsingKeyword))
                {
                    usings.Add(this.ParseUsingDirective());
                }
                else if (this.At(SyntaxKind.MethodKeyword))
                {
                    prototypes.Add(this.ParseMethodPrototype());
                }
                else if (!this.At(SyntaxKind.EndInterfaceKeyword) && !IsTopLevelStart(this.Kind) && !IsPouEnd(this.Kind))
                {
                    this.Error("METHOD or END_INTERFACE expected.");
                    this.Next();
                    this.SkipUntil(k => k == SyntaxKind.MethodKeyword || k == SyntaxKind.UsingKeyword || IsPouEnd(k) || IsTopLevelStart(k));
                }
                else
                {
                    break;
                }
            }

            this.Expect(SyntaxKind.EndInterfaceKeyword, "END_INTERFACE");
            return this.End(new InterfaceDeclarationSyntax
            {
                Pragmas = pragmas, AccessModifier = access, Name = name, ExtendsList = extendsList, UsingDirectives = usings,
                Declarations = prototypes,
            });
        }

        private IMethodPrototypeDeclarationSyntax ParseMethodPrototype()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            if (Keywords.IsAccessModifier(this.Kind))
            {
                this.Error("Interface methods take no access modifier.");
                this.Next();
            }

            var name = this.ExpectName("Method name");
            var returnType = this.ParseOptionalReturnType();
            var sections = new List<IVarDeclarationSectionSyntax>();
            this.ParsePouDeclarations(null, sections);
            if (!this.At(SyntaxKind.EndMethodKeyword))
            {
                this.Error("END_METHOD expected (an interface method has no body).");
                this.SkipUntil(k => k == SyntaxKind.EndMethodKeyword || k == SyntaxKind.MethodKeyword || IsPouEnd(k) || IsTopLevelStart(k));
            }

            this.Expect(SyntaxKind.EndMethodKeyword, "END_METHOD");
            return this.End(new MethodPrototypeDeclarationSyntax { Pragmas = pragmas, Name = name, ReturnType = returnType, Declarations = sections });
        }

        private ITaskDeclarationSyntax ParseTaskDeclaration()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var access = Keywords.IsAccessModifier(this.Kind) ? this.ParseAccessModifier() : null;
            var name = this.ExpectName("Task name");
            var usings = new List<IUsingDirectiveSyntax>();
            var sections = new List<IVarDeclarationSectionSyntax>();
            this.ParsePouDeclarations(usings, sections);
            this.RecoverTo(SyntaxKind.EndTaskKeyword, "VAR section or END_TASK");
            this.Expect(SyntaxKind.EndTaskKeyword, "END_TASK");
            return this.End(new TaskDeclarationSyntax { Pragmas = pragmas, AccessModifier = access, Name = name, UsingDirectives = usings, Declarations = sections });
        }

        #endregion
    }
}
