/*
 * Runs the program's startup with a request to load one on-demand module, then checks the
 * container and module catalog it built. Modules marked WhenAvailable must be initialized, the
 * requested on-demand module too, and every other on-demand module must stay not started.
 */
using System.Linq;
using Autofac;
using Main;
using Tomato.Events;
using Tomato.Modularity;
using Xunit;

namespace Tests.Main
{
    [Collection("NativeStandIns")]
    public class StartTests
    {
        [Fact]
        public void StartBuildsContainerStartsModulesAndLoadsRequestedOnes()
        {
            // The parts' assemblies are loaded, as the player loads every assembly in its folder.
            var parts = new[] { typeof(global::CloudStatistic.Scripts.CloudStatisticMain), typeof(global::RegeditPlugin.Scripts.RegeditPluginModule) };

            // The first argument is the player executable; "--load" names an on-demand module to
            // start as well.
            Startup.Run(new[] { "UnityPlayer.exe", "--load", "RegeditPlugin" });

            // The event aggregator must be resolvable, showing the container was built.
            Assert.NotNull(DependencyInjection.Container.Resolve<IEventAggregator>());
            // Modules are keyed by name for the checks below; duplicate names would make
            // ToDictionary throw.
            var modules = DependencyInjection.Container.Resolve<IModuleCatalog>().Modules.ToDictionary(m => m.ModuleName);
            Assert.Equal(InitializationMode.WhenAvailable, modules["CloudStatistic"].InitializationMode);
            Assert.Equal(ModuleState.Initialized, modules["CloudStatistic"].State);
            Assert.Equal(InitializationMode.OnDemand, modules["RegeditPlugin"].InitializationMode);
            Assert.Equal(ModuleState.Initialized, modules["RegeditPlugin"].State);
            // Every other on-demand module must stay not started.
            Assert.All(modules.Values.Where(m => m.InitializationMode == InitializationMode.OnDemand && m.ModuleName != "RegeditPlugin"),
                m => Assert.Equal(ModuleState.NotStarted, m.State));
        }
    }
}
