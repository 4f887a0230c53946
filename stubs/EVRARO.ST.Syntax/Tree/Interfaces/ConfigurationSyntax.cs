// Stand-in for the configuration syntax interfaces (namespace EVRARO.ST.Syntax.Tree) of the outside library EVRARO.ST.Syntax, which can't be had.

using System.Collections.Generic;

namespace EVRARO.ST.Syntax.Tree
{
    /// <summary>
    /// A <c>CONFIGURATION</c> declaration.
    /// </summary>
    public interface IConfigDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The configuration name; null when missing.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// VAR_GLOBAL sections, task configurations, task instances and program configurations, in source order.
        /// </summary>
        IEnumerable<ISyntaxNode> ConfigurationElements { get; }
    }

    /// <summary>
    /// An IEC task configuration <c>TASK t(INTERVAL := ..., PRIORITY := ...);</c>.
    /// </summary>
    public interface ITaskConfigSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The task name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The parenthesised task initialisation.
        /// </summary>
        ITaskInitSyntax TaskInit { get; }
    }

    /// <summary>
    /// The initialisation of an IEC task configuration.
    /// </summary>
    public interface ITaskInitSyntax : ISyntaxNode
    {
        /// <summary>
        /// The INTERVAL part; null when absent.
        /// </summary>
        IIntervalSpecSyntax IntervalSpec { get; }

        /// <summary>
        /// The PRIORITY part.
        /// </summary>
        IPrioritySpecSyntax PrioritySpec { get; }
    }

    /// <summary>
    /// <c>INTERVAL := literal</c>.
    /// </summary>
    public interface IIntervalSpecSyntax : ISyntaxNode
    {
        /// <summary>
        /// The INTERVAL keyword.
        /// </summary>
        ISyntaxToken IntervalKeyword { get; }

        /// <summary>
        /// The interval literal.
        /// </summary>
        ILiteralSyntax Interval { get; }
    }

    /// <summary>
    /// <c>PRIORITY := literal</c>.
    /// </summary>
    public interface IPrioritySpecSyntax : ISyntaxNode
    {
        /// <summary>
        /// The PRIORITY keyword.
        /// </summary>
        ISyntaxToken PriorityKeyword { get; }

        /// <summary>
        /// The priority literal.
        /// </summary>
        ILiteralSyntax Priority { get; }
    }

    /// <summary>
    /// A task instance in a configuration: <c>TASK t : Type [:= init];</c>.
    /// </summary>
    public interface ITaskConfigurationDeclarationSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The task instance name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The task type.
        /// </summary>
        ITypeSyntax Type { get; }

        /// <summary>
        /// The initial value; null when absent.
        /// </summary>
        IInitializerSyntax Initializer { get; }
    }

    /// <summary>
    /// A program configuration <c>PROGRAM p WITH t : P;</c>.
    /// </summary>
    public interface IProgConfigSyntax : ISyntaxNode
    {
        /// <summary>
        /// The pragmas in front of the declaration.
        /// </summary>
        IEnumerable<IPragmaSyntax> Pragmas { get; }

        /// <summary>
        /// The program instance name.
        /// </summary>
        ISyntaxToken Name { get; }

        /// <summary>
        /// The WITH clause; null when absent.
        /// </summary>
        ITaskAssignmentSyntax TaskAssignment { get; }

        /// <summary>
        /// The program type name.
        /// </summary>
        ISyntaxToken ProgramName { get; }
    }

    /// <summary>
    /// The <c>WITH task</c> clause of a program configuration.
    /// </summary>
    public interface ITaskAssignmentSyntax : ISyntaxNode
    {
        /// <summary>
        /// The task name.
        /// </summary>
        ISyntaxToken TaskName { get; }
    }
}
