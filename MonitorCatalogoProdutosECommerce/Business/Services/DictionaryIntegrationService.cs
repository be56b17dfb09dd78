/*
 * Maps an e-commerce platform value to the repository that talks to it, and reads from
 * configuration which platforms the monitor should run for.
 */
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Infrastructure.Generic;
using MonitorCatalogoProdutosECommerce.Infrastructure.TrayVarejo;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace MonitorCatalogoProdutosECommerce.Business.Services
{
    public class DictionaryIntegrationService : IDictionaryIntegrationService
    {
        private readonly ITrayVarejoRepository _trayVarejoRepository;

        public DictionaryIntegrationService(ITrayVarejoRepository trayVarejoRepository)
        {
            _trayVarejoRepository = trayVarejoRepository;
        }
        public IIntegradorRepository ObterRepositorioIntegrador(PlataformaIntegradorECommerce tipoIntegrador)
        {
            // Only TrayVarejo has a repository; any other platform value returns null, so callers
            // must check the result.
            switch (tipoIntegrador)
            {
                case PlataformaIntegradorECommerce.TrayVarejo:
                    return _trayVarejoRepository;
            }

            return null;
        }

        public IList<PlataformaIntegradorECommerce> ObterListaIntegradoresMonitor()
        {
            // The 'Integradores' app setting holds comma-separated integers, each turned into a
            // PlataformaIntegradorECommerce through IntToEnum, so two numbers give a two-item list
            // in the same order; a non-numeric entry makes Convert.ToInt32 throw.
            return ConfigurationManager.AppSettings["Integradores"].Split(",")
                                        .Select(item => EnumerableExtensions.IntToEnum<PlataformaIntegradorECommerce>(Convert.ToInt32(item)))
                                        .ToList();
        }
    }
}
