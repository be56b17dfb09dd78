using Microsoft.Extensions.DependencyInjection;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Configuration;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Helpers;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace MonitorCatalogoProdutosECommerce.Tests.Application
{
    public class MainTest
    {
        /// <summary>
        /// Keeps each worker thread that logs its next run, which it does right before it waits.
        /// </summary>
        private class ThreadsAguardando : ILogEventSink
        {
            public readonly ConcurrentBag<Thread> Threads = new ConcurrentBag<Thread>();

            public void Emit(LogEvent logEvent)
            {
                if (logEvent.MessageTemplate.Text.Contains("Próxima execução"))
                    Threads.Add(Thread.CurrentThread);
            }
        }

        private class DuasPlataformas : IDictionaryIntegrationService
        {
            public IList<PlataformaIntegradorECommerce> ObterListaIntegradoresMonitor() => new List<PlataformaIntegradorECommerce> { PlataformaIntegradorECommerce.TrayVarejo, PlataformaIntegradorECommerce.VTEX };

            public IIntegradorRepository ObterRepositorioIntegrador(PlataformaIntegradorECommerce tipoIntegrador) => throw new NotImplementedException();
        }

        /// <summary>
        /// With every task of two platforms run just now, all their threads wait for their
        /// interval; ShutDown must end every one of them.
        /// </summary>
        [Fact]
        public void ShutDownEncerraThreadsQueAguardamIntervalo()
        {
            var services = new ServiceCollection();
            DependencyInjectionConfig.ResolveDependencies(services);
            var provider = services.BuildServiceProvider();
            var plataformas = new DuasPlataformas();
            var aguardando = new ThreadsAguardando();

            XmlMonitor.Check(plataformas.ObterListaIntegradoresMonitor());
            foreach (TipoIntegracao tipo in Enum.GetValues(typeof(TipoIntegracao)))
                foreach (var plataforma in plataformas.ObterListaIntegradoresMonitor())
                    XmlMonitor.UpdateLastExecution($"{tipo}[{plataforma}]", DateTime.Now);

            var main = new MonitorCatalogoProdutosECommerce.Application.Main(true, true, true, provider.GetRequiredService<IIntegracaoProdutosAguardandoConsultaService>(),
                provider.GetRequiredService<IIntegracaoProdutosAguardandoCadastroService>(), provider.GetRequiredService<IIntegrarMarcasECategoriasECommerceService>(),
                plataformas, new LoggerConfiguration().WriteTo.Sink(aguardando).CreateLogger());

            main.StartUp();
            // A thread logs while it holds its kind's lock, so once all six have logged, ShutDown
            // can only take each lock when both threads of the kind are waiting.
            Assert.True(SpinWait.SpinUntil(() => aguardando.Threads.Count == 6, TimeSpan.FromSeconds(10)));
            main.ShutDown();

            foreach (var thread in aguardando.Threads)
                Assert.True(thread.Join(TimeSpan.FromSeconds(5)));
        }
    }
}
