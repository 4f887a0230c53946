/*
 * Converts a semantic tree of structured-text declarations into a single SymbolInfo description of
 * its types, namespaces, functions, programs, tasks and configurations. GenerateSymbolInfo first
 * registers every named type and function block in the shared ordered dictionary TypeDecls, then
 * appends method signatures to the class and interface entries already registered, and finally
 * copies the registered types out and builds the remaining sections. Type references go through
 * CreateTypeInfo, which inlines anonymous arrays, references and strings, registers in-source
 * named types via CreateTypeDeclaration, and otherwise emits only a name-and-namespace reference.
 * A per-call recursion guard set stops self-referencing types from expanding forever.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using AX.Languages.Iec.Symbols.V1;
using EVRARO.ST.Semantic.Model;
using EVRARO.ST.Semantic.Model.Declarations;
using EVRARO.ST.Semantic.Model.Declarations.Types;
using EVRARO.ST.Semantic.Model.Declarations.Types.Limits;
using EVRARO.ST.Semantic.Model.Init;
using EVRARO.ST.Semantic.Tree;
using JetBrains.Annotations;
using InterfaceDeclaration = EVRARO.ST.Semantic.Model.Declarations.InterfaceDeclaration;
using ClassDeclaration = EVRARO.ST.Semantic.Model.Declarations.ClassDeclaration;
using Type = AX.Languages.Iec.Symbols.V1.Type;
using EnumTypeDeclaration = AX.Languages.Iec.Symbols.V1.EnumTypeDeclaration;
using NamedValueTypeDeclaration = AX.Languages.Iec.Symbols.V1.NamedValueTypeDeclaration;
using ArrayTypeDeclaration = AX.Languages.Iec.Symbols.V1.ArrayTypeDeclaration;
using ReferenceTypeDeclaration = AX.Languages.Iec.Symbols.V1.ReferenceTypeDeclaration;
using FunctionBlockDeclaration = AX.Languages.Iec.Symbols.V1.FunctionBlockDeclaration;
using StringTypeDeclaration = AX.Languages.Iec.Symbols.V1.StringTypeDeclaration;
using ConfigurationDeclaration = AX.Languages.Iec.Symbols.V1.ConfigurationDeclaration;
using TaskDeclaration = AX.Languages.Iec.Symbols.V1.TaskDeclaration;
using NamedValueDeclaration = AX.Languages.Iec.Symbols.V1.NamedValueDeclaration;

namespace EVRARO.ST.Semantic.LibHandling
{
	/// <summary>
	/// Holds TypeDecls as instance state, so each call to GenerateSymbolInfo clears and refills it
	/// and the result depends only on that call's tree.
	/// </summary>
	public class SymbolInfoGenerator
	{
		[NotNull]
		public SymbolInfo GenerateSymbolInfo([NotNull] ISemanticTree semanticTree)
		{
			// Rejects a missing tree before any state is touched.
			if (semanticTree == null)
			{
				throw new ArgumentNullException("semanticTree");
			}

			var symbolInfo = new SymbolInfo { Version = SymbolInfo.CurrentVersion };
			// Clears entries left by a previous call; otherwise types from an earlier tree would
			// be emitted again.
			TypeDecls.Clear();

			// Function blocks are cast so both sequences share one element type; each top-level
			// type gets its own empty guard, so expansion state never carries across types.
			foreach (var typeDeclaration in semanticTree.NamedTypes.Concat(semanticTree.FunctionBlocks.Cast<ITypeDeclaration>()))
			{
				CreateTypeDeclaration(typeDeclaration, new HashSet<ITypeDeclaration>());
			}

			// Runs after the type pass because CreateMethods looks up the class's existing entry
			// in TypeDecls and appends to it rather than creating one.
			foreach (IClassDeclaration @class in semanticTree.Classes)
			{
				CreateMethods(@class, new HashSet<ITypeDeclaration>());
			}

			foreach (IInterfaceDeclaration interfaceDeclaration in semanticTree.Interfaces)
			{
				CreateMethodPrototypes(interfaceDeclaration, new HashSet<ITypeDeclaration>());
			}

			// OrderedDictionary keeps insertion order, and an entry is inserted only after its
			// builder returns. So if struct A has a field of in-source struct B not yet seen, B is
			// registered while A is built and is copied out before A.
			var types = new Type[TypeDecls.Count];
			TypeDecls.Values.CopyTo(types, 0);
			symbolInfo.TypeDeclarations.AddRange(types);

			// Namespaces come from the global scope, not from the registered types.
			var namespaces = CreateNamespaces(semanticTree);
			symbolInfo.Namespaces.AddRange(namespaces);

			// Functions and programs both become FunctionSignature entries; each gets a fresh
			// guard.
			var functions =
				from f in semanticTree.Functions
				select BuildFunctionSignature(f, new HashSet<ITypeDeclaration>());
			symbolInfo.Functions.AddRange(functions);

			var programs =
				from p in semanticTree.Programs
				select BuildFunctionSignature(p, new HashSet<ITypeDeclaration>());
			symbolInfo.Programs.AddRange(programs);

			var tasks = from t in semanticTree.Tasks select CreateTaskDeclarationSymbolInfo(t, new HashSet<ITypeDeclaration>());
			symbolInfo.TaskDeclarations.AddRange(tasks);

			var config = from c in semanticTree.Configurations select CreateConfigurationSymbolInfo(c, new HashSet<ITypeDeclaration>());
			symbolInfo.ConfigurationDeclarations.AddRange(config);

			return symbolInfo;
		}

		/// <summary>
		/// Maps each registered ITypeDeclaration to its Type entry in first-registration order;
		/// assigning an existing key replaces the value in place.
		/// </summary>
		[NotNull]
		private IOrderedDictionary TypeDecls { get; } = new OrderedDictionary();

		[NotNull]
		private static IEnumerable<Namespace> CreateNamespaces([NotNull] ISemanticTree semanticTree)
		{
			// ToArray runs the lazy recursive walk once, here, instead of leaving it to the
			// consumer.
			return CreateNamespaces(semanticTree.GlobalScope).ToArray();
		}

		/// <summary>
		/// Depth-first walk: each namespace is yielded before the namespaces nested in its local
		/// scope. Internal namespaces and those not located in source are skipped, and Distinct
		/// drops a declaration that the lookup returns more than once.
		/// </summary>
		internal static IEnumerable<Namespace> CreateNamespaces(IScope scope)
		{
			var namespaceDeclarations =
				from ns in scope.GetDeclarations(LookupStrategy.Local).OfType<INamespaceDeclaration>()
				where !ns.IsInternal && ns.Location.IsInSource
				select ns;

			foreach (var namespaceDeclaration in namespaceDeclarations.Distinct())
			{
				yield return CreateNamespace(namespaceDeclaration);

				foreach (var nested in CreateNamespaces(namespaceDeclaration.LocalScope))
				{
					yield return nested;
				}
			}
		}

		[NotNull]
		private static Namespace CreateNamespace([NotNull] INamespaceDeclaration namespaceDecl)
		{
			// Parent is null when the containing scope is internal; otherwise it is the containing
			// namespace's full name, or failing that the scope's full name with internal parts
			// removed.
			string parentFqn = namespaceDecl.ContainingScope.IsInternal ? null : namespaceDecl.ContainingNamespace != null ? namespaceDecl.ContainingNamespace.FullyQualifiedName : namespaceDecl.ContainingScope.FullyQualifiedNameExcludingInternals;
			var ownInfo = new Namespace { Name = namespaceDecl.Name };
			// Parent is left unset rather than assigned null for namespaces at the top.
			if (parentFqn != null)
			{
				ownInfo.Parent = parentFqn;
			}

			ownInfo.Pragmas.AddRange(CreatePragmas(namespaceDecl));

			return ownInfo;
		}

		private void CreateTypeDeclaration([NotNull] ITypeDeclaration type, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Scalar types get no entry; they are only ever referenced by name.
			if (type.Kind == DeclarationKind.ScalarType)
			{
				return;
			}

			// Makes registration idempotent, since the same type can be reached from several
			// fields, parameters and top-level passes.
			if (TypeDecls.Contains(type))
			{
				return;
			}

			// Interfaces and classes are matched by their concrete model classes and tested first;
			// the first matching branch wins, and a type that matches no branch is not registered.
			var @interface = type as InterfaceDeclaration;
			if (@interface != null)
			{
				// The entry is assigned only after the builder returns, so any types registered
				// during the build are placed before this one.
				TypeDecls[type] = new Type { InterfaceType = CreateInterfaceSymbolInfo(@interface, recursionGuard) };
			}
			else
			{
				var @class = type as ClassDeclaration;
				if (@class != null)
				{
					TypeDecls[type] = new Type { ClassType = CreateClassSymbolInfo(@class, recursionGuard) };
				}
				else
				{
					var structure = type as IStructuredTypeDeclaration;
					if (structure != null)
					{
						TypeDecls[type] = new Type { StructType = CreateStructSymbolInfo(structure, recursionGuard) };
					}
					else
					{
						var arrayTypeDeclaration = type as IArrayTypeDeclaration;
						if (arrayTypeDeclaration != null)
						{
							TypeDecls[type] = new Type { ArrayType = CreateArraySymbolInfo(arrayTypeDeclaration, recursionGuard) };
						}
						else
						{
							var reference = type as IReferenceTypeDeclaration;
							if (reference != null)
							{
								TypeDecls[type] = new Type { ReferenceType = CreateRefSymbolInfo(reference, recursionGuard) };
							}
							else
							{
								var @enum = type as IEnumTypeDeclaration;
								if (@enum != null)
								{
									// Enums need no guard because their builder makes no type
									// references, only initializers.
									TypeDecls[type] = new Type { EnumType = CreateEnumSymbolInfo(@enum) };
								}
								else
								{
									var namedValueTypeDeclaration = type as INamedValueTypeDeclaration;
									if (namedValueTypeDeclaration != null)
									{
										TypeDecls[type] = new Type { NamedValueType = CreateNamedValueSymbolInfo(namedValueTypeDeclaration, recursionGuard) };
									}
									else
									{
										var functionBlockDeclaration = type as IFunctionBlockDeclaration;
										if (functionBlockDeclaration != null)
										{
											TypeDecls[type] = new Type { FunctionBlockType = CreateFunctionBlockInfo(functionBlockDeclaration, recursionGuard) };
										}
									}
								}
							}
						}
					}
				}
			}
		}

		[NotNull]
		private static BaseAttributes CreateBaseAttributes([NotNull] IDeclaration declaration)
		{
			// Namespace stays null for declarations outside any namespace.
			var attributes = new BaseAttributes {Name = declaration.Name, Namespace = declaration.ContainingNamespace?.FullyQualifiedName};
			// The first matching declaration kind supplies the access modifier as its integer
			// value; any other declaration keeps the default.
			var pouDeclaration = declaration as IPouDeclaration;
			if (pouDeclaration != null)
			{
				attributes.AccessModifier = (int) pouDeclaration.AccessModifier;
			}
			else
			{
				var taskDeclaration = declaration as ITaskDeclaration;
				if (taskDeclaration != null)
				{
					attributes.AccessModifier = (int) taskDeclaration.AccessModifier;
				}
				else
				{
					var typeDeclaration = declaration as ITypeDeclaration;
					if (typeDeclaration != null)
					{
						attributes.AccessModifier = (int) typeDeclaration.AccessModifier;
					}
					else
					{
						var fieldDeclaration = declaration as IFieldDeclaration;

						if (fieldDeclaration != null)
						{
							attributes.AccessModifier = (int) fieldDeclaration.AccessModifier;
						}
					}
				}
			}
			attributes.Pragmas.AddRange(CreatePragmas(declaration));
			return attributes;
		}

		[NotNull]
		private InterfaceTypeDeclaration CreateInterfaceSymbolInfo([NotNull] IInterfaceDeclaration interfaceDecl, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			var info = new InterfaceTypeDeclaration { BaseAttributes = CreateBaseAttributes(interfaceDecl) };
			// Extended interfaces are listed as references only, even when CreateTypeInfo
			// registered them along the way.
			info.ExtendedInterfaces.AddRange(interfaceDecl.ExtendedInterfaces.Select(i => CreateTypeInfo(i, recursionGuard).SymbolicTypeRef));
			return info;
		}

		[NotNull]
		private ClassTypeDeclaration CreateClassSymbolInfo([NotNull] IClassDeclaration classDecl, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Class fields, unlike struct fields, also carry their storage modifier.
			var fields = new Field[classDecl.Fields.Count];
			for (var i = 0; i < fields.Length; i++)
			{
				var fieldDeclaration = classDecl.Fields[i];
				fields[i] = new Field
				{
					BaseAttributes = CreateBaseAttributes(fieldDeclaration),
					StorageModifier = (int) fieldDeclaration.StorageModifier,
					Type = CreateTypeInfo(fieldDeclaration.Type, recursionGuard),
					Initializer = CreateInitializer(fieldDeclaration.Initializer)
				};
			}

			// This query is deferred; its CreateTypeInfo calls run when AddRange enumerates it,
			// after the fields and the extended type have been processed.
			var implementedInterfaces = from ii in classDecl.ImplementedInterfaces
				select CreateTypeInfo(ii.Type, recursionGuard).SymbolicTypeRef;

			var info = new ClassTypeDeclaration {BaseAttributes = CreateBaseAttributes(classDecl), ClassModifier = (int) classDecl.ClassModifier};
			// ExtendedType stays null when the class extends nothing.
			info.ExtendedType = classDecl.ExtendedType == null ? null : CreateTypeInfo(classDecl.ExtendedType, recursionGuard).SymbolicTypeRef;
			info.Fields.AddRange(fields);
			info.ImplementedInterfaces.AddRange(implementedInterfaces);
			return info;
		}

		private void CreateMethods([NotNull] IClassDeclaration classDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Expects the type pass to have registered this class; the method list is appended to
			// that entry's ClassType.
			var ownInfo = ((Type) TypeDecls[classDeclaration]).ClassType;

			var methods = new FunctionSignature[classDeclaration.Methods.Count];
			for (var i = 0; i < methods.Length; i++)
			{
				methods[i] = BuildFunctionSignature(classDeclaration.Methods[i], recursionGuard);
			}

			ownInfo.Methods.AddRange(methods);
		}

		private void CreateMethodPrototypes([NotNull] IInterfaceDeclaration interfaceDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Same as CreateMethods, but the signatures are added to the registered interface
			// entry.
			var ownInfo = ((Type) TypeDecls[interfaceDeclaration]).InterfaceType;

			var methPrototypes = new FunctionSignature[interfaceDeclaration.Methods.Count];
			for (var i = 0; i < methPrototypes.Length; i++)
			{
				methPrototypes[i] = BuildFunctionSignature(interfaceDeclaration.Methods[i], recursionGuard);
			}

			ownInfo.Methods.AddRange(methPrototypes);
		}

		[NotNull]
		private StructTypeDeclaration CreateStructSymbolInfo([NotNull] IStructuredTypeDeclaration structDecl, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			var info = new StructTypeDeclaration {BaseAttributes = CreateBaseAttributes(structDecl)};
			info.Fields.AddRange(CreateFields());
			return info;

			// Local function capturing structDecl and recursionGuard; it builds the full array
			// before AddRange consumes it.
			IEnumerable<Field> CreateFields()
			{
				var fields = new Field[structDecl.Fields.Count];
				for (var i = 0; i < fields.Length; i++)
				{
					var fieldDeclaration = structDecl.Fields[i];
					fields[i] = new Field
					{
						BaseAttributes = CreateBaseAttributes(fieldDeclaration),
						Initializer = CreateInitializer(fieldDeclaration.Initializer),
						Type = CreateTypeInfo(fieldDeclaration.Type, recursionGuard),
					};
				}

				return fields;
			}
		}

		[NotNull]
		private ArrayTypeDeclaration CreateArraySymbolInfo([NotNull] IArrayTypeDeclaration arrayTypeDecl, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Named arrays are registered in TypeDecls through CreateTypeDeclaration.
			var dims = CreateArrayDimensions(arrayTypeDecl);

			var info = new ArrayTypeDeclaration
			{
				BaseAttributes = CreateBaseAttributes(arrayTypeDecl),
				ElementType = CreateTypeInfo(arrayTypeDecl.ElementTypeAccess.Type, recursionGuard),
				Initializer = CreateInitializer(arrayTypeDecl.Initializer),
			};
			info.Dimensions.AddRange(dims);
			return info;
		}

		[NotNull]
		private AnonymousArrayDeclaration CreateAnonymousArraySymbolInfo([NotNull] IArrayTypeDeclaration anonymousArrayTypeDecl, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			var dims = CreateArrayDimensions(anonymousArrayTypeDecl);

			var info = new AnonymousArrayDeclaration
			{
				BaseAttributes = CreateBaseAttributes(anonymousArrayTypeDecl),
				ElementType = CreateTypeInfo(anonymousArrayTypeDecl.ElementTypeAccess.Type, recursionGuard),
				Initializer = CreateInitializer(anonymousArrayTypeDecl.Initializer),
			};
			info.Dimensions.AddRange(dims);
			return info;
		}

		[NotNull, ItemNotNull]
		private static IEnumerable<ArrayDimension> CreateArrayDimensions([NotNull] IArrayTypeDeclaration arrayTypeDecl)
		{
			var dims = new ArrayDimension[arrayTypeDecl.Dimensions.Count];
			for (var i = 0; i < dims.Length; i++)
			{
				var dimension = arrayTypeDecl.Dimensions[i];
				// A star dimension has no bounds; others copy their evaluated bounds, so
				// ARRAY[1..10, *] yields {LowerBound 1, UpperBound 10} then {Star true}.
				if (dimension.IsStarDimension)
				{
					dims[i] = new ArrayDimension {Star = true};
				}
				else
				{
					dims[i] = new ArrayDimension {LowerBound = dimension.LowerBoundValue, UpperBound = dimension.UpperBoundValue};
				}
			}

			return dims;
		}

		[CanBeNull]
		private static Initializer CreateInitializer([CanBeNull] ISemanticInitializer initializer)
		{
			// Both helpers are local functions; only constant expressions, array and structure
			// initializers produce output.
			return CreateInitializerInner(initializer);

			ConstantInitializer CreateConstantInitializer(ISemanticExpression expression)
			{
				// The first matching case wins. Enums and named values over decimal scalars are
				// written as decimal numbers, and numbers are formatted with the invariant
				// culture, so 3.5 is always "3.5", never "3,5".
				switch (expression.Type)
				{
					case Model.Declarations.Types.EnumTypeDeclaration _:
					case Model.Declarations.Types.NamedValueTypeDeclaration t when t.ValueTypeAccess.Type is ScalarTypeDeclaration<decimal>:
					case ScalarTypeDeclaration<decimal> _:
						return new ConstantInitializer {Constant = expression.GetValue<decimal>().ToString(CultureInfo.InvariantCulture)};
					case Model.Declarations.Types.NamedValueTypeDeclaration t when t.ValueTypeAccess.Type is ScalarTypeDeclaration<double>:
					case ScalarTypeDeclaration<double> _:
						return new ConstantInitializer {Constant = expression.GetValue<double>().ToString(CultureInfo.InvariantCulture)};
					// Time and date values are written as their HighPrecisionTimestamp number, not
					// as text.
					case ScalarTypeDeclaration<HighPrecisionTimeSpan> _:
						return new ConstantInitializer {Constant = expression.GetValue<HighPrecisionTimeSpan>().HighPrecisionTimestamp.ToString(CultureInfo.InvariantCulture)};
					case ScalarTypeDeclaration<HighPrecisionDateTime> _:
						return new ConstantInitializer {Constant = expression.GetValue<HighPrecisionDateTime>().HighPrecisionTimestamp.ToString(CultureInfo.InvariantCulture)};
					// Named values over any string type and plain string types are stored as their
					// raw string value.
					case Model.Declarations.Types.NamedValueTypeDeclaration t when t.ValueTypeAccess.Type.IsOfGenericType(GenericDataType.AnyString):
					case IStringTypeDeclaration _:
						return new ConstantInitializer {Constant = expression.GetValue<string>()};
					case NullTypeDeclaration _:
						return new ConstantInitializer {Constant = "NULL"};
					// Any other constant type is rejected with an exception that names the type.
					default:
						throw new ArgumentException($"{expression.Type.FullyQualifiedName} is no scalar constant type");
				}
			}

			[CanBeNull]
			Initializer CreateInitializerInner(ISemanticInitializer init)
			{
				switch (init)
				{
					// Must precede the bare ISemanticInitializerExpression case so that only
					// constant expressions are turned into constants.
					case ISemanticInitializerExpression e when e.Expression.IsConstant:
						return new Initializer {ConstantInitializer = CreateConstantInitializer(e.Expression)};
					case ISemanticArrayInitializer arrayInit:
						// Each element recurses through CreateInitializer, so nested arrays and
						// structures are kept; the repetition count is cast to long.
						var elements = arrayInit.ElementInitializers.Select(e => new ArrayInitializerElement {RepetitionCount = (long) e.RepetitionCount, Initializer = CreateInitializer(e.Initializer)});
						var arrayInitializer = new ArrayInitializer();
						arrayInitializer.Elements.AddRange(elements);
						return new Initializer {ArrayInitializer = arrayInitializer};
					case ISemanticStructureInitializer structInit:
						// Members are identified only by the name of the symbol they access.
						var memberInitializers = structInit.MemberInitializers.Select(e => new MemberInitializer {MemberName = e.Member.AccessedSymbol.Name, Initializer = CreateInitializer(e.Initializer)});
						var structure = new StructureInitializer();
						structure.MemberInitializers.AddRange(memberInitializers);
						return new Initializer {StructureInitializer = structure};
					// A non-constant expression initializer yields null, so the symbol has no
					// initializer at all.
					case ISemanticInitializerExpression _:
						return null;
					// An absent initializer also yields null, which lets callers pass optional
					// initializers unchecked.
					case null:
						return null;
					default:
						throw new ArgumentException($"Cannot only build initializer for {initializer.GetType()}.");
				}
			}
		}

		/// <summary>
		/// Named reference types are registered; the referenced type goes through CreateTypeInfo,
		/// so a self-reference ends as a symbolic reference.
		/// </summary>
		private ReferenceTypeDeclaration CreateRefSymbolInfo([NotNull] IReferenceTypeDeclaration referenceTypeDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			return new ReferenceTypeDeclaration
			{
				BaseAttributes = CreateBaseAttributes(referenceTypeDeclaration),
				ReferencedType = CreateTypeInfo(referenceTypeDeclaration.ReferencedType.Type, recursionGuard),
				Initializer = CreateInitializer(referenceTypeDeclaration.Initializer)
			};
		}

		[NotNull]
		private AnonymousReferenceDeclaration CreateAnonymousRefSymbolInfo([NotNull] IReferenceTypeDeclaration referenceTypeDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			return new AnonymousReferenceDeclaration
			{
				BaseAttributes = CreateBaseAttributes(referenceTypeDeclaration),
				ReferencedType = CreateTypeInfo(referenceTypeDeclaration.ReferencedType.Type, recursionGuard),
				Initializer = CreateInitializer(referenceTypeDeclaration.Initializer)
			};
		}

		[NotNull]
		private EnumTypeDeclaration CreateEnumSymbolInfo([NotNull] IEnumTypeDeclaration enumDecl)
		{
			var enumValues = new EnumValue[enumDecl.Values.Count];

			for (var i = 0; i < enumValues.Length; i++)
			{
				var value = enumDecl.Values[i];
				enumValues[i] = new EnumValue {Name = value.Name, Initializer = CreateInitializer(value.Initializer)};
				enumValues[i].Pragmas.AddRange(CreatePragmas(value));
			}

			var info = new EnumTypeDeclaration {BaseAttributes = CreateBaseAttributes(enumDecl), Initializer = CreateInitializer(enumDecl.Initializer)};
			info.EnumValues.AddRange(enumValues);
			return info;
		}

		private NamedValueTypeDeclaration CreateNamedValueSymbolInfo([NotNull] INamedValueTypeDeclaration namedValueTypeDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			var namedValues = new NamedValueDeclaration[namedValueTypeDeclaration.Values.Count];

			for (var i = 0; i < namedValues.Length; i++)
			{
				var value = namedValueTypeDeclaration.Values[i];
				// Like enum values, but the value type is recorded separately below.
				namedValues[i] = new NamedValueDeclaration {Name = value.Name, Initializer = CreateInitializer(value.Initializer)};
				namedValues[i].Pragmas.AddRange(CreatePragmas(value));
			}

			var info = new NamedValueTypeDeclaration
			{
				BaseAttributes = CreateBaseAttributes(namedValueTypeDeclaration),
				ValueType = CreateTypeInfo(namedValueTypeDeclaration.ValueTypeAccess.Type, recursionGuard),
				Initializer = CreateInitializer(namedValueTypeDeclaration.Initializer)
			};
			info.Values.AddRange(namedValues);
			return info;
		}

		[NotNull]
		private FunctionBlockDeclaration CreateFunctionBlockInfo([NotNull] IFunctionBlockDeclaration functionBlockDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Only non-constant Input, Output, InOut and Static variables are exported; every
			// other section is left out.
			var variables = functionBlockDeclaration.Variables
				.Where(v => v.StorageModifier != StorageModifier.Constant && (v.Section == Section.Input || v.Section == Section.Output || v.Section == Section.InOut || v.Section == Section.Static))
				.Select(v => CreateVariable(v, recursionGuard)).ToArray();

			var info = new FunctionBlockDeclaration {BaseAttributes = CreateBaseAttributes(functionBlockDeclaration)};
			info.Variables.AddRange(variables);
			return info;
		}

		[NotNull]
		private StringTypeDeclaration CreateStringTypeInfo([NotNull] IStringTypeDeclaration stringTypeDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			return new StringTypeDeclaration
			{
				BaseAttributes = CreateBaseAttributes(stringTypeDeclaration),
				CharType = CreateTypeInfo(stringTypeDeclaration.CharType, recursionGuard).SymbolicTypeRef,
				Capacity = (stringTypeDeclaration.CapacityExpression != null) ? stringTypeDeclaration.Capacity : 0,
			};
		}

		[NotNull]
		private ConfigurationDeclaration CreateConfigurationSymbolInfo([NotNull] IConfigurationDeclaration config, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			var info = new ConfigurationDeclaration {BaseAttributes = CreateBaseAttributes(config)};

			// Every configuration variable is exported, with no section or constant filter.
			var variables = from v in config.Variables select CreateVariable(v, recursionGuard);
			info.Variables.AddRange(variables);

			foreach (var p in config.ProgramConfigurations)
			{
				// The program is referenced by name and namespace only; TaskConfigName is set only
				// when a task is assigned.
				var entry = new ProgramConfiguration {BaseAttributes = CreateBaseAttributes(p), Program = CreateSymbolicRef(p.Program.Declaration)};
				if (p.Task != null)
				{
					entry.TaskConfigName = p.Task.Name;
				}

				info.ProgramConfiguration.Add(entry);
			}

			foreach (var p in config.TaskConfigurations)
			{
				var entry = new TaskConfiguration {BaseAttributes = CreateBaseAttributes(p), Type = CreateSymbolicRef(p.Type), Initializer = CreateInitializer(p.Initializer)};
				info.TaskConfiguration.Add(entry);
			}

			return info;
		}

		[NotNull]
		private TaskDeclaration CreateTaskDeclarationSymbolInfo([NotNull] ITaskDeclaration taskDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Same variable filter as function blocks, but left deferred until AddRange enumerates
			// it.
			var variables = taskDeclaration.Variables
				.Where(v => v.StorageModifier != StorageModifier.Constant && (v.Section == Section.Input || v.Section == Section.Output || v.Section == Section.InOut || v.Section == Section.Static))
				.Select(v => CreateVariable(v, recursionGuard));
			var info = new TaskDeclaration {BaseAttributes = CreateBaseAttributes(taskDeclaration)};
			info.Variables.AddRange(variables);
			return info;
		}

		[NotNull]
		private FunctionSignature BuildFunctionSignature([NotNull] IPouDeclaration pouDecl, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// Parameters and return type come from the declaration's callable type.
			var (returnInfo, parameterInfo) = GenerateFuncParameters(pouDecl.Type, recursionGuard);
			return BuildFunctionSignature(pouDecl, returnInfo, parameterInfo);
		}

		[NotNull]
		private static FunctionSignature BuildFunctionSignature([NotNull] IPouDeclaration pouDeclaration, [CanBeNull] TypeInfo @return, [NotNull, ItemNotNull] IEnumerable<Variable> @params)
		{
			// FunctionModifier is 0 for anything that is not a method.
			var info = new FunctionSignature {BaseAttributes = CreateBaseAttributes(pouDeclaration), FunctionModifier = GetMethodModifier(pouDeclaration), ReturnType = @return, Extern = pouDeclaration.IsExtern};
			info.Parameters.AddRange(@params);
			return info;
		}

		private (TypeInfo returnInfo, List<Variable> parameters) GenerateFuncParameters([NotNull] ICallableTypeDeclaration callableType, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// The capacity is only a hint; only Input, InOut and Output parameters are added, so
			// the list may end up shorter.
			var parameters = new List<Variable>(callableType.Parameters.Count);
			foreach (var param in callableType.Parameters)
			{
				if (param.Section == Section.Input || param.Section == Section.InOut || param.Section == Section.Output)
				{
					parameters.Add(CreateVariable(param, recursionGuard));
				}
			}

			TypeInfo returnInfo = null;
			// ReturnType stays null when the callable has no return.
			if (callableType.Return != null)
			{
				returnInfo = CreateTypeInfo(callableType.Return.Type, recursionGuard);
			}

			return (returnInfo, parameters);
		}

		[NotNull]
		private Variable CreateVariable([NotNull] IVariableDeclaration variableDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			return new Variable
			{
				BaseAttributes = CreateBaseAttributes(variableDeclaration),
				Section = (int) variableDeclaration.Section,
				StorageModifier = (int) variableDeclaration.StorageModifier,
				TypeInfo = CreateTypeInfo(variableDeclaration.Type, recursionGuard),
				Initializer = CreateInitializer(variableDeclaration.Initializer)
			};
		}

		[NotNull]
		private TypeInfo CreateTypeInfo([NotNull] ITypeDeclaration typeDeclaration, [NotNull, ItemNotNull] ICollection<ITypeDeclaration> recursionGuard)
		{
			// A type already being expanded on the current path becomes a name reference. For
			// struct A with a field of struct B that points back to A, the inner A is still
			// expanded once, but its B field is already in the guard and stops as a reference.
			if (recursionGuard.Contains(typeDeclaration))
			{
				return new TypeInfo {SymbolicTypeRef = CreateSymbolicRef(typeDeclaration)};
			}

			// Types not located in source are never expanded and fall through to a plain
			// reference.
			if (typeDeclaration.Location.IsInSource)
			{
				recursionGuard.Add(typeDeclaration);
				var info = new TypeInfo();
				// Anonymous types are inlined and removed from the guard afterwards, so sibling
				// uses of the same type expand again.
				if (typeDeclaration is IAnonymousTypeDeclaration)
				{
					switch (typeDeclaration)
					{
						case IArrayTypeDeclaration anonymousArray:
							info.AnonymousArray = CreateAnonymousArraySymbolInfo(anonymousArray, recursionGuard);
							break;
						case IReferenceTypeDeclaration anonymousRef:
							info.AnonymousRef = CreateAnonymousRefSymbolInfo(anonymousRef, recursionGuard);
							break;
						case IStringTypeDeclaration anonymousString:
							info.StringRef = CreateStringTypeInfo(anonymousString, recursionGuard);
							break;
						default:
							// An anonymous type that is not an array, reference or string cannot
							// be described and throws.
							throw new ArgumentException($"No symbol info for anonymous type '{typeDeclaration.FullyQualifiedName}'. ");
					}

					recursionGuard.Remove(typeDeclaration);
					return info;
				}
				else
				{
					// Named in-source types are registered in TypeDecls; the caller still receives
					// only a reference, built below.
					CreateTypeDeclaration(typeDeclaration, recursionGuard);
					recursionGuard.Remove(typeDeclaration);
				}
			}

			return new TypeInfo {SymbolicTypeRef = CreateSymbolicRef(typeDeclaration)};
		}

		[NotNull]
		private static SymbolicRef CreateSymbolicRef([NotNull] IDeclaration declaration)
		{
			// Namespace is left unset for declarations with no containing namespace.
			var typeRef = new SymbolicRef {Name = declaration.Name};
			string fullyQualifiedNamespaceName = declaration.ContainingNamespace?.FullyQualifiedName;
			if (fullyQualifiedNamespaceName != null)
			{
				typeRef.Namespace = fullyQualifiedNamespaceName;
			}

			return typeRef;
		}

		[CanBeNull]
		private static IEnumerable<Pragma> CreatePragmas([NotNull] IDeclaration declaration)
		{
			return declaration.Pragmas.Select(p => new Pragma {Content = p.Content});
		}

		private static int GetMethodModifier([NotNull] IPouDeclaration pouDeclaration)
		{
			// Returns the method modifiers as an integer for methods and 0 for any other POU.
			return pouDeclaration is IMethodDeclaration methodDeclaration ? (int) methodDeclaration.MethodModifiers : 0;
		}
	}
}
