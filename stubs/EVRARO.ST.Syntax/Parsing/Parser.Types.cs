// Stand-in for the variable, type and configuration part of the ST parser of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;
using EVRARO.ST.Syntax.Tree;

namespace EVRARO.ST.Syntax.Parsing
{
    internal sealed partial class Parser
    {
        #region VAR sections

        private IVarDeclarationSectionSyntax ParseVarSection()
        {
            this.Begin();
            var keyword = this.Next();
            IAccessModifierSyntax access = null;
            IVarSectionModifierSyntax modifier = null;
            while (true)
            {
                if (Keywords.IsAccessModifier(this.Kind) && access == null)
                {
                    access = this.ParseAccessModifier();
                }
                else if (modifier == null && (this.At(SyntaxKind.ConstantKeyword) || this.At(SyntaxKind.RetainKeyword) || this.At(SyntaxKind.NonRetainKeyword)))
                {
                    modifier = this.ParseVarSectionModifier();
                }
                else
                {
                    break;
                }
            }

            var declarations = new List<IVariableDeclarationSyntax>();
            while (this.At(SyntaxKind.Identifier))
            {
                declarations.Add(this.ParseVariableDeclaration());
            }

            if (!this.At(SyntaxKind.EndVarKeyword) && !IsDeclarationStop(this.Kind) && !IsStatementStart(this.Kind))
            {
                this.Error("Variable declaration or END_VAR expected.");
                this.SkipUntil(k => k == SyntaxKind.EndVarKeyword || IsDeclarationStop(k));
            }

            this.Expect(SyntaxKind.EndVarKeyword, "END_VAR");
            return this.End(new VarDeclarationSectionSyntax
            {
                SectionKeyword = keyword, AccessModifier = access, SectionModifier = modifier, VariableDeclarations = declarations,
            });
        }

        private IVarSectionModifierSyntax ParseVarSectionModifier()
        {
            this.Begin();
            var node = new VarSectionModifierSyntax();
            while (true)
            {
                if (this.At(SyntaxKind.ConstantKeyword) && node.ConstantKeyword == null) node.ConstantKeyword = this.Next();
                else if (this.At(SyntaxKind.RetainKeyword) && node.RetainKeyword == null) node.RetainKeyword = this.Next();
                else if (this.At(SyntaxKind.NonRetainKeyword) && node.NonRetainKeyword == null) node.NonRetainKeyword = this.Next();
                else break;
            }

            if (node.RetainKeyword != null && node.NonRetainKeyword != null) this.Error("RETAIN and NON_RETAIN exclude each other.");
            return this.End(node);
        }

        /// <summary>
        /// name {',' name} ':' type [':=' initializer] ';'  or  name AT %address ':' type [':=' initializer] ';'
        /// </summary>
        private IVariableDeclarationSyntax ParseVariableDeclaration()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            IVariableListSyntax variableList = null;
            IVariableNameAtSyntax variableNameAt = null;
            if (this.PeekKind(1) == SyntaxKind.AtKeyword)
            {
                this.Begin();
                var name = this.Next();
                this.Next();
                var address = this.Expect(SyntaxKind.DirectAddress, "Direct address (e.g. %IX0.0)");
                variableNameAt = this.End(new VariableNameAtSyntax { Name = name, Address = address });
            }
            else
            {
                this.Begin();
                var names = new List<IAdditionalVariableNameSyntax>();
                do
                {
                    this.Begin();
                    var name = this.ExpectName("Variable name");
                    names.Add(this.End(new AdditionalVariableNameSyntax { Name = name }));
                }
                while (this.Optional(SyntaxKind.Comma) != null);

                variableList = this.End(new VariableListSyntax { AdditionalVariableNames = names });
            }

            this.Expect(SyntaxKind.Colon, "':'");
            var type = this.ParseTypeSpec();
            IInitializerSyntax initializer = null;
            if (this.Optional(SyntaxKind.ColonEquals) != null)
            {
                initializer = this.ParseInitializer();
            }

            bool nextDeclarationFollows = this.At(SyntaxKind.Identifier) &&
                                          (this.PeekKind(1) == SyntaxKind.Colon || this.PeekKind(1) == SyntaxKind.Comma || this.PeekKind(1) == SyntaxKind.AtKeyword);
            if (this.Expect(SyntaxKind.Semicolon, "';'") == null && !nextDeclarationFollows)
            {
                this.SkipPastSemicolon(k => k == SyntaxKind.EndVarKeyword || k == SyntaxKind.EndStructKeyword || IsDeclarationStop(k));
            }

            return this.End(new VariableDeclarationSyntax
            {
                Pragmas = pragmas, VariableList = variableList, VariableNameAt = variableNameAt, Type = type, Initializer = initializer,
            });
        }

        #endregion

        #region Type specifications

        /// <summary>
        /// ARRAY [..] OF T | REF_TO T | STRING[n] | WSTRING[n] | elementary type | qualified name.
        /// </summary>
        private ITypeSyntax ParseTypeSpec()
        {
            if (!this.EnterNesting())
            {
                return new NamedTypeSyntax { Location = this.SpanFrom(this.index), HasError = true };
            }

            try
            {
                return this.ParseTypeSpecKind();
            }
            finally
            {
                this.LeaveNesting();
            }
        }

        private ITypeSyntax ParseTypeSpecKind()
        {
            switch (this.Kind)
            {
                case SyntaxKind.ArrayKeyword:
                {
                    this.Begin();
                    var array = this.ParseArrayDeclaration();
                    var node = this.End(new AnonymousArrayTypeSyntax { ArrayDeclaration = array });
                    node.TypeName = node.Location.GetText();
                    return node;
                }

                case SyntaxKind.RefToKeyword:
                {
                    this.Begin();
                    var pragmas = this.TakePragmas();
                    this.Next();
                    var target = this.ParseTypeSpec();
                    var node = this.End(new AnonymousReferenceTypeSyntax { Pragmas = pragmas, Type = target });
                    node.TypeName = node.Location.GetText();
                    return node;
                }

                case SyntaxKind.StringKeyword:
                case SyntaxKind.WStringKeyword:
                {
                    this.Begin();
                    var pragmas = this.TakePragmas();
                    var keyword = this.Next();
                    IExpressionSyntax length = null;
                    if (this.Optional(SyntaxKind.LeftBracket) != null)
                    {
                        length = this.ParseExpression();
                        this.Expect(SyntaxKind.RightBracket, "']'");
                    }
                    else if (this.Optional(SyntaxKind.LeftParenthesis) != null)
                    {
                        length = this.ParseExpression();
                        this.Expect(SyntaxKind.RightParenthesis, "')'");
                    }

                    var node = this.End(new StringDeclarationSyntax
                    {
                        Pragmas = pragmas,
                        StringKeyword = keyword.SyntaxKind == SyntaxKind.StringKeyword ? keyword : null,
                        WStringKeyword = keyword.SyntaxKind == SyntaxKind.WStringKeyword ? keyword : null,
                        Length = length,
                    });
                    node.TypeName = node.Location.GetText();
                    return node;
                }

                default:
                {
                    this.Begin();
                    var tokens = new List<ISyntaxToken>();
                    if (Keywords.IsElementaryType(this.Kind))
                    {
                        var keyword = this.Next();
                        tokens.Add(new SyntaxToken(keyword.SyntaxKind, Keywords.TypeName(keyword), keyword.Location));
                    }
                    else if (this.At(SyntaxKind.Identifier))
                    {
                        tokens.Add(this.Next());
                        while (this.At(SyntaxKind.Dot) && this.PeekKind(1) == SyntaxKind.Identifier)
                        {
                            this.Next();
                            tokens.Add(this.Next());
                        }
                    }
                    else
                    {
                        this.Error("Type expected.");
                    }

                    return this.End(new NamedTypeSyntax { TypeNameTokens = tokens });
                }
            }
        }

        /// <summary>
        /// ARRAY '[' dim {',' dim} ']' OF type, with dim := lower '..' upper | '*'.
        /// </summary>
        private IArrayDeclarationSyntax ParseArrayDeclaration()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            this.Expect(SyntaxKind.LeftBracket, "'['");
            this.Begin();
            var dimensions = new List<IArrayDimensionSyntax>();
            do
            {
                this.Begin();
                var dimension = new ArrayDimensionSyntax();
                if (this.At(SyntaxKind.Asterisk))
                {
                    dimension.StarToken = this.Next();
                }
                else
                {
                    dimension.LowerBound = this.ParseExpression();
                    this.Expect(SyntaxKind.DotDot, "'..'");
                    dimension.UpperBound = this.ParseExpression();
                }

                dimensions.Add(this.End(dimension));
            }
            while (this.Optional(SyntaxKind.Comma) != null);

            var dims = this.End(new ArrayDimensionsSyntax { ArrayDimensions = dimensions });
            this.Expect(SyntaxKind.RightBracket, "']'");
            this.Expect(SyntaxKind.OfKeyword, "OF");
            var type = this.ParseTypeSpec();
            return this.End(new ArrayDeclarationSyntax { Pragmas = pragmas, Dimensions = dims, Type = type });
        }

        #endregion

        #region Initializers

        /// <summary>
        /// '[' array elements ']' | '(' member := init, ... ')' | expression.
        /// </summary>
        private IInitializerSyntax ParseInitializer()
        {
            if (!this.EnterNesting())
            {
                return new ExpressionInitializerSyntax { Expression = this.Placeholder(), Location = this.SpanFrom(this.index), HasError = true };
            }

            try
            {
                return this.ParseInitializerKind();
            }
            finally
            {
                this.LeaveNesting();
            }
        }

        private IInitializerSyntax ParseInitializerKind()
        {
            if (this.At(SyntaxKind.LeftBracket))
            {
                return this.ParseArrayInitializer();
            }

            if (this.At(SyntaxKind.LeftParenthesis) && this.PeekKind(1) == SyntaxKind.Identifier && this.PeekKind(2) == SyntaxKind.ColonEquals)
            {
                return this.ParseStructureInitializer();
            }

            return this.ParseExpressionInitializer();
        }

        private IExpressionInitializerSyntax ParseExpressionInitializer()
        {
            this.Begin();
            var expression = this.ParseExpression();
            var node = expression is IQualifiedEnumAccessSyntax enumAccess
                ? new ExpressionInitializerSyntax { QualifiedEnumAccess = enumAccess }
                : new ExpressionInitializerSyntax { Expression = expression };
            return this.End(node);
        }

        private IArrayInitializerSyntax ParseArrayInitializer()
        {
            this.Begin();
            this.Begin();
            this.Next();
            var elements = new List<IArrayElementInitializerSyntax>();
            if (!this.At(SyntaxKind.RightBracket))
            {
                do
                {
                    this.Begin();
                    var element = new ArrayElementInitializerSyntax();
                    if (this.At(SyntaxKind.IntegerLiteral) && this.PeekKind(1) == SyntaxKind.LeftParenthesis)
                    {
                        element.Count = this.Next();
                        this.Next();
                        if (!this.At(SyntaxKind.RightParenthesis))
                        {
                            element.Initializer = this.ParseInitializer();
                        }

                        this.Expect(SyntaxKind.RightParenthesis, "')'");
                    }
                    else
                    {
                        element.Initializer = this.ParseInitializer();
                    }

                    elements.Add(this.End(element));
                }
                while (this.Optional(SyntaxKind.Comma) != null);
            }

            this.Expect(SyntaxKind.RightBracket, "']'");
            var list = this.End(new ArrayInitializerListSyntax { ArrayElementInitializers = elements });
            return this.End(new ArrayInitializerSyntax { ArrayInitializerList = list });
        }

        private IStructureInitializerSyntax ParseStructureInitializer()
        {
            this.Begin();
            this.Begin();
            this.Next();
            var members = new List<IMemberInitializerSyntax>();
            do
            {
                this.Begin();
                var name = this.ExpectName("Member name");
                this.Expect(SyntaxKind.ColonEquals, "':='");
                var initializer = this.ParseInitializer();
                members.Add(this.End(new MemberInitializerSyntax { Name = name, Initializer = initializer }));
            }
            while (this.Optional(SyntaxKind.Comma) != null);

            this.Expect(SyntaxKind.RightParenthesis, "')'");
            var list = this.End(new StructureInitializerListSyntax { MemberInitializers = members });
            return this.End(new StructureInitializerSyntax { StructureInitializerList = list });
        }

        #endregion

        #region TYPE sections

        private ITypeDeclarationSectionSyntax ParseTypeSection()
        {
            this.Begin();
            this.Next();
            var access = Keywords.IsAccessModifier(this.Kind) ? this.ParseAccessModifier() : null;
            var declarations = new List<ISyntaxNode>();
            while (this.At(SyntaxKind.Identifier))
            {
                var declaration = this.ParseTypeDeclaration();
                if (declaration != null) declarations.Add(declaration);
            }

            this.RecoverTo(SyntaxKind.EndTypeKeyword, "Type declaration or END_TYPE");
            this.Expect(SyntaxKind.EndTypeKeyword, "END_TYPE");
            return this.End(new TypeDeclarationSectionSyntax { AccessModifier = access, TypeDeclarations = declarations });
        }

        /// <summary>
        /// name ':' ( STRUCT .. END_STRUCT | ARRAY .. | '(' enum values ')' | type '(' named values ')' | REF_TO type ) ';'
        /// </summary>
        private ISyntaxNode ParseTypeDeclaration()
        {
            int errors = this.ErrorCount;
            this.Begin();
            var pragmas = this.TakePragmas();
            var name = this.Next();
            this.Expect(SyntaxKind.Colon, "':'");

            SyntaxNode node;
            switch (this.Kind)
            {
                case SyntaxKind.StructKeyword:
                {
                    this.Next();
                    var members = new List<IVariableDeclarationSyntax>();
                    while (this.At(SyntaxKind.Identifier))
                    {
                        members.Add(this.ParseVariableDeclaration());
                    }

                    this.Expect(SyntaxKind.EndStructKeyword, "END_STRUCT");
                    this.Optional(SyntaxKind.Semicolon);
                    node = new StructTypeDeclarationSyntax { Pragmas = pragmas, Name = name, VariableDeclarations = members };
                    break;
                }

                case SyntaxKind.ArrayKeyword:
                {
                    var array = this.ParseArrayDeclaration();
                    var initializer = this.Optional(SyntaxKind.ColonEquals) != null ? this.ParseInitializer() : null;
                    this.Expect(SyntaxKind.Semicolon, "';'");
                    node = new ArrayTypeDeclarationSyntax { Pragmas = pragmas, Name = name, ArrayDeclaration = array, ArrayInitializer = initializer };
                    break;
                }

                case SyntaxKind.LeftParenthesis:
                {
                    this.Next();
                    var values = new List<IEnumValueDeclarationSyntax>();
                    do
                    {
                        this.Begin();
                        var valueName = this.ExpectName("Enumeration value");
                        if (this.At(SyntaxKind.ColonEquals))
                        {
                            this.Error("Enumeration values take no explicit value; use named values with a base type, e.g. 'E : INT (A := 1)'.");
                            this.Next();
                            this.ParseExpression();
                        }

                        values.Add(this.End(new EnumValueDeclarationSyntax { Name = valueName }));
                    }
                    while (this.Optional(SyntaxKind.Comma) != null);

                    this.Expect(SyntaxKind.RightParenthesis, "')'");
                    var initializer = this.Optional(SyntaxKind.ColonEquals) != null ? this.ParseExpressionInitializer() : null;
                    this.Expect(SyntaxKind.Semicolon, "';'");
                    node = new EnumTypeDeclarationSyntax { Pragmas = pragmas, Name = name, EnumValues = values, ExpressionInitializer = initializer };
                    break;
                }

                case SyntaxKind.RefToKeyword:
                {
                    this.Next();
                    var target = this.ParseTypeSpec();
                    this.Expect(SyntaxKind.Semicolon, "';'");
                    node = new ReferenceTypeDeclarationSyntax { Pragmas = pragmas, Name = name, Type = target };
                    break;
                }

                default:
                {
                    if ((this.At(SyntaxKind.Identifier) || Keywords.IsElementaryType(this.Kind)) && this.IsNamedValueTypeAhead())
                    {
                        node = this.ParseNamedValueType(pragmas, name);
                        break;
                    }

                    this.Error(this.At(SyntaxKind.Identifier) || Keywords.IsElementaryType(this.Kind)
                        ? "Type aliases, subranges and STRING types are not supported in TYPE; expected STRUCT, ARRAY, REF_TO, an enumeration or named values."
                        : "Type definition expected.");
                    this.SkipPastSemicolon(k => k == SyntaxKind.EndTypeKeyword || IsDeclarationStop(k));
                    this.Discard();
                    return null;
                }
            }

            if (this.ErrorCount > errors && !this.AfterTerminator())
            {
                this.SkipPastSemicolon(k => k == SyntaxKind.EndTypeKeyword || IsDeclarationStop(k) || (k == SyntaxKind.Identifier && this.PeekKind(1) == SyntaxKind.Colon));
            }

            return this.End(node);
        }

        /// <summary>
        /// True when a (qualified) type name is followed by '(' as in <c>INT (A := 1, B := 2)</c>.
        /// </summary>
        /// <summary>
        /// True when the last consumed token ends a declaration (';' or END_STRUCT).
        /// </summary>
        private bool AfterTerminator()
        {
            int previous = this.index > 0 ? this.tokens[this.index - 1].Kind : SyntaxKind.None;
            return previous == SyntaxKind.Semicolon || previous == SyntaxKind.EndStructKeyword;
        }

        private bool IsNamedValueTypeAhead()
        {
            int offset = 1;
            while (this.PeekKind(offset) == SyntaxKind.Dot && this.PeekKind(offset + 1) == SyntaxKind.Identifier) offset += 2;
            return this.PeekKind(offset) == SyntaxKind.LeftParenthesis;
        }

        private SyntaxNode ParseNamedValueType(List<IPragmaSyntax> pragmas, SyntaxToken name)
        {
            var baseType = this.ParseTypeSpec();
            this.Expect(SyntaxKind.LeftParenthesis, "'('");
            var values = new List<INamedValueDeclarationSyntax>();
            do
            {
                this.Begin();
                var valueName = this.ExpectName("Value name");
                this.Expect(SyntaxKind.ColonEquals, "':='");
                var value = this.ParseExpressionInitializer();
                values.Add(this.End(new NamedValueDeclarationSyntax { Name = valueName, ExpressionInitializer = value }));
            }
            while (this.Optional(SyntaxKind.Comma) != null);

            this.Expect(SyntaxKind.RightParenthesis, "')'");
            var initializer = this.Optional(SyntaxKind.ColonEquals) != null ? this.ParseExpressionInitializer() : null;
            this.Expect(SyntaxKind.Semicolon, "';'");
            return new NamedValueTypeDeclarationSyntax { Pragmas = pragmas, Name = name, Type = baseType, NamedValues = values, ExpressionInitializer = initializer };
        }

        #endregion

        #region CONFIGURATION

        private IConfigDeclarationSyntax ParseConfiguration()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var name = this.ExpectName("Configuration name");
            var elements = new List<ISyntaxNode>();
            while (true)
            {
                if (Keywords.IsVarSection(this.Kind))
                {
                    elements.Add(this.ParseVarSection());
                }
                else if (this.At(SyntaxKind.TaskKeyword))
                {
                    if (this.PeekKind(2) == SyntaxKind.Colon)
                    {
                        elements.Add(this.ParseTaskConfigurationDeclaration());
                    }
                    else
                    {
                        elements.Add(this.ParseTaskConfig());
                    }
                }
                else if (this.At(SyntaxKind.ProgramKeyword))
                {
                    elements.Add(this.ParseProgConfig());
                }
                else
                {
                    break;
                }
            }

            this.RecoverTo(SyntaxKind.EndConfigurationKeyword, "VAR_GLOBAL, TASK, PROGRAM or END_CONFIGURATION");
            this.Expect(SyntaxKind.EndConfigurationKeyword, "END_CONFIGURATION");

            return this.End(new ConfigDeclarationSyntax { Pragmas = pragmas, Name = name, ConfigurationElements = elements });
        }

        /// <summary>
        /// TASK name '(' [INTERVAL := literal ','] PRIORITY := literal ')' ';'
        /// </summary>
        private ITaskConfigSyntax ParseTaskConfig()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var name = this.ExpectName("Task name");

            this.Begin();
            IIntervalSpecSyntax interval = null;
            IPrioritySpecSyntax priority = null;
            if (this.Expect(SyntaxKind.LeftParenthesis, "'('") != null)
            {
                do
                {
                    if (this.IsContextual("INTERVAL") && interval == null)
                    {
                        this.Begin();
                        var keyword = this.ContextualKeyword(SyntaxKind.IntervalKeyword);
                        this.Expect(SyntaxKind.ColonEquals, "':='");
                        var value = this.ParseLiteral();
                        interval = this.End(new IntervalSpecSyntax { IntervalKeyword = keyword, Interval = value, HasError = value == null });
                    }
                    else if (this.IsContextual("PRIORITY") && priority == null)
                    {
                        this.Begin();
                        var keyword = this.ContextualKeyword(SyntaxKind.PriorityKeyword);
                        this.Expect(SyntaxKind.ColonEquals, "':='");
                        var value = this.ParseLiteral();
                        priority = this.End(new PrioritySpecSyntax { PriorityKeyword = keyword, Priority = value, HasError = value == null });
                    }
                    else
                    {
                        this.Error("INTERVAL or PRIORITY expected.");
                        this.SkipUntil(k => k == SyntaxKind.Comma || k == SyntaxKind.RightParenthesis || k == SyntaxKind.Semicolon || IsDeclarationStop(k));
                    }
                }
                while (this.Optional(SyntaxKind.Comma) != null);

                if (priority == null) this.Error("PRIORITY expected.");
                this.Expect(SyntaxKind.RightParenthesis, "')'");
            }

            bool badSpec = (interval?.HasError ?? false) || (priority?.HasError ?? true);
            var taskInit = this.End(new TaskInitSyntax { IntervalSpec = interval, PrioritySpec = priority, HasError = badSpec });
            if (this.Expect(SyntaxKind.Semicolon, "';'") == null) this.SkipPastSemicolon(IsDeclarationStop);
            return this.End(new TaskConfigSyntax { Pragmas = pragmas, Name = name, TaskInit = taskInit });
        }

        private SyntaxToken ContextualKeyword(int kind)
        {
            var word = this.Current;
            this.Next();
            return new SyntaxToken(kind, word.Text, word.Token.Location);
        }

        private ILiteralSyntax ParseLiteral()
        {
            var expression = this.ParseUnary();
            if (expression is ILiteralSyntax literal) return literal;
            this.ReportAt(expression, "Literal expected.");
            return null;
        }

        /// <summary>
        /// TASK name ':' type [':=' initializer] ';'
        /// </summary>
        private ITaskConfigurationDeclarationSyntax ParseTaskConfigurationDeclaration()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var name = this.ExpectName("Task name");
            this.Expect(SyntaxKind.Colon, "':'");
            var type = this.ParseTypeSpec();
            var initializer = this.Optional(SyntaxKind.ColonEquals) != null ? this.ParseInitializer() : null;
            if (this.Expect(SyntaxKind.Semicolon, "';'") == null) this.SkipPastSemicolon(IsDeclarationStop);
            return this.End(new TaskConfigurationDeclarationSyntax { Pragmas = pragmas, Name = name, Type = type, Initializer = initializer });
        }

        /// <summary>
        /// PROGRAM name [WITH task] ':' program_type ';'
        /// </summary>
        private IProgConfigSyntax ParseProgConfig()
        {
            this.Begin();
            var pragmas = this.TakePragmas();
            this.Next();
            var name = this.ExpectName("Program instance name");
            ITaskAssignmentSyntax taskAssignment = null;
            if (this.At(SyntaxKind.WithKeyword))
            {
                this.Begin();
                this.Next();
                var taskName = this.ExpectName("Task name");
                taskAssignment = this.End(new TaskAssignmentSyntax { TaskName = taskName });
            }

            this.Expect(SyntaxKind.Colon, "':'");
            var programName = this.ExpectName("Program type name");
            if (this.At(SyntaxKind.LeftParenthesis))
            {
                this.Error("Program configuration arguments are not supported.");
            }

            if (this.Expect(SyntaxKind.Semicolon, "';'") == null) this.SkipPastSemicolon(IsDeclarationStop);
            return this.End(new ProgConfigSyntax { Pragmas = pragmas, Name = name, TaskAssignment = taskAssignment, ProgramName = programName });
        }

        #endregion
    }
}
