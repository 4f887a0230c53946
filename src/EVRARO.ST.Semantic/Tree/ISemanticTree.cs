/*
 * Presents an analysed program as read-only collections of its functions, function blocks,
 * programs, types, classes, configurations, tasks, interfaces and namespaces, plus its global
 * scope and root node. Every member is marked non-null and no collection holds nulls, so a program
 * without some kind of unit gives an empty collection for it, not null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;

namespace EVRARO.ST.Semantic.Tree
{
    [PublicAPI]
    public interface ISemanticTree
    {
        //POU declarations
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IFunctionDeclaration>       Functions           { get; }
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IFunctionBlockDeclaration>  FunctionBlocks      { get; }
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IProgramDeclaration>        Programs            { get; }


        //Type declarations
        [NotNull, ItemNotNull]
        IReadOnlyCollection<ITypeDeclaration>           NamedTypes          { get; }
        [NotNull, ItemNotNull]
        IReadOnlyCollection<ITypeDeclaration>           Types               { get; }
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IClassDeclaration>          Classes             { get; }


        //Program organization units
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IConfigurationDeclaration>  Configurations      { get; }
        [NotNull, ItemNotNull]
        IReadOnlyCollection<ITaskDeclaration>           Tasks               { get; }
        [NotNull, ItemNotNull]
        IReadOnlyCollection<IInterfaceDeclaration>      Interfaces          { get; }
        [NotNull, ItemNotNull]
        IReadOnlyCollection<INamespaceDeclaration>      Namespaces          { get; }
        

        [NotNull]
        IScope                                          GlobalScope         { get; }


        /// <summary>
        /// The root is an ISemanticNode, so a full walk can start from it through Accept with a
        /// visitor, or through GetDescendentNodes.
        /// </summary>
        [NotNull]
        ISemanticNode                                   GetRoot             ();
    }
}
