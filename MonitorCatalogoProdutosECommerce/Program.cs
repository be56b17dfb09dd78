using Microsoft.Extensions.DependencyInjection;
using MonitorCatalogoProdutosECommerce.Application;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Configuration;
using Serilog;
using System;
using System.ServiceProcess;

namespace MonitorCatalogoProdutosECommerce
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("Hello CatalogoProdutosECommerce!");

            var services = new ServiceCollection();

            ConfigureServices(services);

            var serviceProvider = services.BuildServiceProvider();
            var usePrompt = false;
            var unhandledException = false;
            var rodarAguardandoConsultaCatalogo = false;
            var rodarAguardandoCadastramentoCatalago = false;
            var rodarIntegrarMarcasECategoriasECommerce = false;
            try
            {
                int modoExecucao = 0; // 0 -> modo Serviço; diferente de 0 -> modo Console

                var main = new Main(rodarAguardandoConsultaCatalogo, rodarAguardandoCadastramentoCatalago, rodarIntegrarMarcasECategoriasECommerce, serviceProvider.GetRequiredService<IIntegracaoProdutosAguardandoConsultaService>(), serviceProvider.GetRequiredService<IIntegracaoProdutosAguardandoCadastroService>(), serviceProvider.GetRequiredService<IIntegrarMarcasECategoriasECommerceService>(), serviceProvider.GetRequiredService<IDictionaryIntegrationService>(), serviceProvider.GetRequiredService<ILogger>());

                unhandledException = true;

                // modoExecucao is always 0 here, so the service branch always runs and the
                // console branch is reached only by changing that constant.
                if (modoExecucao != 0)
                    main.StartUp();
                else
                {
                    // Service mode switches on every thread before ServiceBase.Run, which blocks
                    // until the service stops.
                    main.SetRodarTodasThreads();
                    ServiceBase.Run(main);
                }
                unhandledException = false;

                // Flushing before returning keeps buffered Serilog events from being lost when the
                // process exits.
                Log.CloseAndFlush();
                return 0;
            }
            catch (Exception ex)
            {
                // Only failures raised while building Main reach the log and the -1 exit code;
                // once the flag is set, errors from the service or console run are
                // rethrown to the runtime instead.
                if (unhandledException) throw;
                Log.Error(ex, "Serviço parado com erro." + ex.Message);
                if (usePrompt)
                {
                    Log.Information("Pressione uma tecla para encerrar.");
                    Console.ReadKey(true);
                }
                Log.CloseAndFlush();
                return -1;
            }
        }

        public static void ConfigureServices(IServiceCollection services)
        {
            DependencyInjectionConfig.ResolveDependencies(services);
        }
    }
}
