using Microsoft.Extensions.DependencyInjection;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Configuration;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Helpers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Xunit;

namespace MonitorCatalogoProdutosECommerce.Tests.Application
{
    public class MainTest
    {
        /// <summary>
        /// With every task run just now, the threads wait for their interval; ShutDown must end them.
        /// </summary>
        [Fact]
        public void ShutDownEncerraThreadsQueAguardamIntervalo()
        {
            var services = new ServiceCollection();
            DependencyInjectionConfig.ResolveDependencies(services);
            var provider = services.BuildServiceProvider();

            XmlMonitor.Check(new List<PlataformaIntegradorECommerce> { PlataformaIntegradorECommerce.TrayVarejo });
            foreach (TipoIntegracao tipo in Enum.GetValues(typeof(TipoIntegracao)))
                XmlMonitor.UpdateLastExecution($"{tipo}[TrayVarejo]", DateTime.Now);

            var main = new MonitorCatalogoProdutosECommerce.Application.Main(true, true, true, provider.GetRequiredService<IIntegracaoProdutosAguardandoConsultaService>(),
                provider.GetRequiredService<IIntegracaoProdutosAguardandoCadastroService>(), provider.GetRequiredService<IIntegrarMarcasECategoriasECommerceService>(),
                provider.GetRequiredService<IDictionaryIntegrationService>(), provider.GetRequiredService<ILogger>());

            main.StartUp();
            main.ShutDown();

            foreach (var campo in new[] { "_workerThreadAguardandoConsultaCatalogo", "_workerThreadAguardandoCadastramentoCatalago", "_workerThreadIntegracaoMarcasCategorias" })
            {
                var thread = (Thread)typeof(MonitorCatalogoProdutosECommerce.Application.Main).GetField(campo, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.True(thread.Join(TimeSpan.FromSeconds(5)), campo);
            }
        }
    }
}
