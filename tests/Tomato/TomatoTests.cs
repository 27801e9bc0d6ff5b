/*
 * Checks attribute-driven registration into an Autofac container, including keyed and singleton
 * entries and the event aggregator. Also checks module start-up order through a catalog and a
 * static load manager. A private initializer records module names in the order initialization
 * reaches it, so the ordering assertions read straight from its list. The Module helper builds
 * catalog entries whose start mode and dependencies vary per test.
 */
using System.Collections.Generic;
using Autofac;
using Tomato.Events;
using Tomato.Modularity;
using Xunit;

namespace Tests.Tomato
{
    public interface IGreeter { }

    /// <summary>
    /// With no arguments, the class resolves both as itself and as IGreeter, and each resolve gets
    /// a new instance, as the first asserts below show.
    /// </summary>
    [Register]
    public class PlainGreeter : IGreeter { }

    /// <summary>
    /// Keyed by "loud" and shared, so both keyed resolves below return the same instance.
    /// </summary>
    [Register(typeof(IGreeter), "loud", Singleton = true)]
    public class LoudGreeter : IGreeter { }

    /// <summary>
    /// A type can serve as the key. Here LoudGreeter is only the key, and resolving with it yields
    /// TypedGreeter.
    /// </summary>
    [Register(typeof(IGreeter), typeof(LoudGreeter))]
    public class TypedGreeter : IGreeter { }

    public class SizeEvent : PubSubEvent<int> { }

    public class TomatoTests
    {
        private class Recorder : IModuleInitializer
        {
            public readonly List<string> Names = new List<string>();
            public void Initialize(ModuleInfo moduleInfo) { Names.Add(moduleInfo.ModuleName); }
        }

        /// <summary>
        /// false maps to WhenAvailable, which Run starts. An OnDemand module starts under Run only
        /// when a started module depends on it, as A and B do for C.
        /// </summary>
        private static ModuleInfo Module(string name, bool onDemand, params string[] dependsOn)
        {
            var info = new ModuleInfo(name, name) { InitializationMode = onDemand ? InitializationMode.OnDemand : InitializationMode.WhenAvailable };
            info.DependsOn.AddRange(dependsOn);
            return info;
        }

        [Fact]
        public void RegisterAttributesFillTheContainer()
        {
            var builder = new ContainerBuilder();
            // Both assemblies are scanned, so the greeters here and framework registrations such
            // as the event aggregator end up in one container.
            DependencyInjection.RegisterAll(builder, new[] { typeof(TomatoTests).Assembly, typeof(IModule).Assembly });
            IContainer container = builder.Build();

            Assert.IsType<PlainGreeter>(container.Resolve<IGreeter>());
            Assert.NotSame(container.Resolve<PlainGreeter>(), container.Resolve<PlainGreeter>());
            Assert.Same(container.ResolveKeyed<IGreeter>("loud"), container.ResolveKeyed<IGreeter>("loud"));
            Assert.IsType<TypedGreeter>(container.ResolveKeyed<IGreeter>(typeof(LoudGreeter)));
            Assert.False(container.IsRegisteredWithKey<IGreeter>("quiet"));

            var received = new List<int>();
            // The aggregator and the event are each fetched twice. Receiving 3 shows that both
            // fetches give the same event, so the publish reaches the earlier subscription.
            container.Resolve<IEventAggregator>().GetEvent<SizeEvent>().Subscribe(received.Add);
            container.Resolve<IEventAggregator>().GetEvent<SizeEvent>().Publish(3);
            Assert.Equal(new[] { 3 }, received);
        }

        [Fact]
        public void ModulesStartAfterTheirDependenciesOnceAndOnDemandOnlyWhenLoaded()
        {
            var catalog = new ModuleCatalog();
            catalog.AddModule(Module("C", false, "B"));
            catalog.AddModule(Module("B", true, "A"));
            catalog.AddModule(Module("A", true));
            catalog.AddModule(Module("D", true, "A"));
            var recorder = new Recorder();
            var manager = new StaticLoadModuleManager(recorder, catalog);

            // C is WhenAvailable and needs B, which needs A. So A and B start first although they
            // are on demand, giving A, B, C. Nothing that started needs D, so Run skips it.
            manager.Run();
            Assert.Equal(new[] { "A", "B", "C" }, recorder.Names);
            // Loading D initializes only D, because its dependency A has already run and is not
            // recorded again.
            manager.LoadModule("D");
            Assert.Equal(new[] { "A", "B", "C", "D" }, recorder.Names);
            Assert.Throws<ModuleNotFoundException>(() => manager.LoadModule("E"));
        }

        [Fact]
        public void BrokenCataloguesAreRefused()
        {
            var catalog = new ModuleCatalog();
            // A depends on B, which is not yet in the catalog.
            catalog.AddModule(Module("A", false, "B"));
            // A second entry named A is refused whatever its other settings.
            Assert.Throws<DuplicateModuleException>(() => catalog.AddModule(Module("A", true)));
            // Completing the list fails while B is missing. Once B is added and depends on A, the
            // pair forms a cycle and the same call throws the cycle exception.
            Assert.Throws<ModularityException>(() => catalog.CompleteListWithDependencies(catalog.Modules));
            catalog.AddModule(Module("B", false, "A"));
            Assert.Throws<CyclicDependencyFoundException>(() => catalog.CompleteListWithDependencies(catalog.Modules));
        }
    }
}
