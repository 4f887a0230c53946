/*
 * Records, for one class, which interface method prototypes it implements or misses, and which
 * abstract methods from its extended types are left unimplemented. ForClassDeclaration runs both
 * checks once and stores the results in read-only dictionaries, keyed by interface and by the
 * class that declares the abstract methods. The interface lookup walks up the extended-type chain,
 * so an inherited method body counts as an implementation. An abstract class gets an empty
 * abstract-method result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EVRARO.ST.Semantic.Model.Declarations;
using AX.Text;

namespace EVRARO.ST.Semantic.Services
{
    public sealed class ClassInterfaceInfo
    {
        public IClassDeclaration Class { get; }

        public IReadOnlyDictionary<IInterfaceDeclaration, InterfaceMethodImplementationInfo> Interfaces { get; }

        /// <summary>
        /// Keyed by the extended class that declares the unimplemented abstract methods. It is
        /// empty when the class is abstract or when every inherited abstract method has a
        /// non-abstract implementation.
        /// </summary>
        public IReadOnlyDictionary<IClassDeclaration, AbstractMethodImplementationInfo> AbstractClasses { get; }

        public static ClassInterfaceInfo ForClassDeclaration(IClassDeclaration cd)
            => new ClassInterfaceInfo(cd, PerformInterfaceCheckOnClass(cd), PerformAbstractnessCheckOnClass(cd));

        private ClassInterfaceInfo(IClassDeclaration @class, 
            IReadOnlyDictionary<IInterfaceDeclaration, InterfaceMethodImplementationInfo> interfaces,
            IReadOnlyDictionary<IClassDeclaration, AbstractMethodImplementationInfo> abstractClasses)
        {
            Class = @class;
            Interfaces = interfaces;
            AbstractClasses = abstractClasses;
        }

        private static IReadOnlyDictionary<IInterfaceDeclaration, InterfaceMethodImplementationInfo>
            PerformInterfaceCheckOnClass(IClassDeclaration @class)
        {
            var result = new Dictionary<IInterfaceDeclaration, InterfaceMethodImplementationInfo>();
            foreach (var implementedInterface in @class.ImplementedInterfaces)
            {
                // Implemented interfaces whose type does not resolve to an interface declaration
                // are skipped.
                if (implementedInterface.Type is IInterfaceDeclaration interfaceDecl)
                {
                    var check = CheckInterfaceImplemented(@class, interfaceDecl);
                    // When the same interface is listed twice, the first check result is kept and
                    // the later listing only adds its location. This lets every listing be pointed
                    // at.
                    if (result.TryGetValue(interfaceDecl, out var implementationInfo))
                    {
                        implementationInfo.ImplementationLocations.Add(implementedInterface.Location);
                    }
                    else
                    {
                        implementationInfo = new InterfaceMethodImplementationInfo(
                            implementedInterface.Location,
                            check.notImpl,
                            check.impl);

                        result[interfaceDecl] = implementationInfo;
                    }
                }
            }

            return result;
        }

        private static IReadOnlyDictionary<IClassDeclaration, AbstractMethodImplementationInfo> PerformAbstractnessCheckOnClass(IClassDeclaration classDecl)
        {
            IDictionary<IClassDeclaration, (Location location, IList<IMethodDeclaration> methods)> notImplementedByClass = new Dictionary<IClassDeclaration, (Location, IList<IMethodDeclaration>)>();
            // An abstract class may leave abstract methods open, so it yields no entries.
            if (classDecl.ClassModifier == ClassModifier.Abstract)
            {
                return new Dictionary<IClassDeclaration, AbstractMethodImplementationInfo>();
            }

            // Abstract methods are taken only from extended types. Candidate implementations come
            // from GetAllMethods, filtered to non-abstract ones.
            var abstractMethods = classDecl.GetMethodsFromExtendedTypes().Where(m =>
                m.MethodModifiers.HasFlag(MethodModifiers.Abstract)).ToArray();
            var nonAbstractMethods = classDecl.GetAllMethods().Where(m =>
                !m.MethodModifiers.HasFlag(MethodModifiers.Abstract)).ToArray();

            foreach (var abstractMethod in abstractMethods)
            {
                if (!nonAbstractMethods.Any(m => m.IsImplementationOf(abstractMethod)))
                {
                    // Missing methods are grouped by their declaring class. For example, if base A
                    // declares abstract M1 and M2 and neither is implemented, the result is one
                    // entry A -> [M1, M2] carrying A's location.
                    if (!notImplementedByClass.TryGetValue(abstractMethod.ContainingClass,
                        out var locationAndMethods))
                    {
                        notImplementedByClass[abstractMethod.ContainingClass] = (
                            location: abstractMethod.ContainingClass.Location,
                            methods: new List<IMethodDeclaration> {abstractMethod});
                    }
                    else
                    {
                        // The tuple copy holds a reference to the stored list, so adding to it
                        // updates the dictionary entry.
                        locationAndMethods.methods.Add(abstractMethod);
                    }
                }
            }

            // Each list is wrapped in a ReadOnlyCollection before it goes into the result.
            return notImplementedByClass.ToDictionary(
                kvp => kvp.Key,
                kvp => new AbstractMethodImplementationInfo(kvp.Value.location,
                    new ReadOnlyCollection<IMethodDeclaration>(kvp.Value.methods)));
        }

        private static (
                IClassDeclaration @class,
                IInterfaceDeclaration @interface,
                IReadOnlyCollection<IMethodPrototypeDeclaration> notImpl,
                IReadOnlyCollection<(IMethodPrototypeDeclaration, IMethodDeclaration)> impl
            )
            CheckInterfaceImplemented(
                IClassDeclaration @class,
                IInterfaceDeclaration @interface)
        {
            var notImpl = new List<IMethodPrototypeDeclaration>();
            var impl = new List<(IMethodPrototypeDeclaration, IMethodDeclaration)>();

            // Every prototype lands in exactly one of the two lists.
            foreach (var interfaceMethod in @interface.GetAllMethodPrototypes())
            {
                var implementingMethod = FindImplementingMethod();

                if (implementingMethod == null)
                {
                    notImpl.Add(interfaceMethod);
                }
                else
                {
                    impl.Add((interfaceMethod, implementingMethod));
                }

                IMethodDeclaration FindImplementingMethod()
                {
                    IClassDeclaration classDecl = @class;

                    // The walk goes from the class through ExtendedType until it reaches null. The
                    // first match, nearest the class, wins.
                    while (classDecl != null)
                    {
                        var classMethod = classDecl.Methods.FirstOrDefault(m => m.IsImplementationOf(interfaceMethod));

                        if (classMethod == null)
                        {
                            // go to the base class to see if it holds the method body
                            classDecl = classDecl.ExtendedType;
                        }
                        else
                        {
                            return classMethod;
                        }
                    }

                    // no class has an implementation 
                    return null;
                }
            }

            // Only notImpl and impl are read by PerformInterfaceCheckOnClass.
            return (@class, @interface, notImpl: notImpl, impl: impl);
        }

        public sealed class InterfaceMethodImplementationInfo
        {
            public IReadOnlyCollection<(IMethodPrototypeDeclaration, IMethodDeclaration)> ImplementedMethods { get; }

            public IReadOnlyCollection<IMethodPrototypeDeclaration> NotImplementedMethods { get; }

            /// <summary>
            /// The first element is the location of the first listing of the interface. Later
            /// duplicate listings are appended by PerformInterfaceCheckOnClass.
            /// </summary>
            public List<Location> ImplementationLocations = new System.Collections.Generic.List<Location>();

            internal InterfaceMethodImplementationInfo(
                Location location,
                IReadOnlyCollection<IMethodPrototypeDeclaration> notImplementedMethods, 
                IReadOnlyCollection<(IMethodPrototypeDeclaration, IMethodDeclaration)> implementedMethods)
            {
                ImplementationLocations.Add(location);
                ImplementedMethods = implementedMethods;
                NotImplementedMethods = notImplementedMethods;
            }
        }

        public sealed class AbstractMethodImplementationInfo
        {
            public IReadOnlyCollection<IMethodDeclaration> NotImplementedAbstractMethods { get; }

            /// <summary>
            /// Holds the declaring abstract class's location.
            /// </summary>
            public List<Location> ImplementationLocations = new System.Collections.Generic.List<Location>();

            internal AbstractMethodImplementationInfo(
                Location location,
                IReadOnlyCollection<IMethodDeclaration> notImplementedMethods)
            {
                ImplementationLocations.Add(location);
                NotImplementedAbstractMethods = notImplementedMethods;
            }
        }
    }
}
