/*
 * Sets up the process-wide Serilog logger and the service container. Every registration is a
 * singleton, so each resolve from one provider returns the same instance, and a job service's
 * integrator repository, set with SetIntegradorRepository, is seen by every caller of that
 * instance.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Business.Services;
using MonitorCatalogoProdutosECommerce.Infrastructure.MU;
using MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo;
using Serilog;
using Serilog.Events;
using System.Configuration;
using System.IO;

namespace MonitorCatalogoProdutosECommerce.Configuration
{
    public static class DependencyInjectionConfig
    {
        /// <summary>
        /// Sets Serilog's Log.Logger (a daily file under logInfoFolderPath, and one of the errors
        /// alone under logErrorFolderPath) and registers every class of the service as a single
        /// instance, since Main's threads share them.
        /// </summary>
        public static void ResolveDependencies(IServiceCollection services)
        {
            // Each call replaces Log.Logger. With a daily rolling interval Serilog adds the date
            // to the "log-" and "erro-" names; errors go to both files, while the info file takes
            // Information and above.
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(Path.Combine(ConfigurationManager.AppSettings["logInfoFolderPath"], "log-.txt"), restrictedToMinimumLevel: LogEventLevel.Information, rollingInterval: RollingInterval.Day, shared: true)
                .WriteTo.File(Path.Combine(ConfigurationManager.AppSettings["logErrorFolderPath"], "erro-.txt"), restrictedToMinimumLevel: LogEventLevel.Error, rollingInterval: RollingInterval.Day, shared: true)
                .CreateLogger();

            // The same logger instance is registered, so anything resolving it writes to these two
            // files.
            services.AddSingleton(Log.Logger);
            // The mapper is built once from MappingProfile and shared by every service.
            services.AddSingleton(new MapperConfiguration(cfg => cfg.AddProfile(new MappingProfile())).CreateMapper());
            services.AddSingleton<IMURepositoryBase, MURepositoryBase>();
            services.AddSingleton<IMURepository, MURepository>();
            services.AddSingleton<ITrayVarejoRepository, TrayVarejoRepository>();
            services.AddSingleton<IDictionaryIntegrationService, DictionaryIntegrationService>();
            // The job services keep their integrator repository in a field, so pointing a shared
            // instance at another platform changes it for every user.
            services.AddSingleton<IIntegracaoProdutosAguardandoConsultaService, IntegracaoProdutosAguardandoConsultaService>();
            services.AddSingleton<IIntegracaoProdutosAguardandoCadastroService, IntegracaoProdutosAguardandoCadastroService>();
            services.AddSingleton<IIntegrarMarcasECategoriasECommerceService, IntegrarMarcasECategoriasECommerceService>();
        }
    }
}
