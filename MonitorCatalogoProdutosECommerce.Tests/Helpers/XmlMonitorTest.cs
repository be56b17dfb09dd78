/*
 * Writes the schedule file with one known entry, then checks how Check merges it with the
 * platform's entries and when IsToBeExecuted reports an entry as due.
 */
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Helpers;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Xunit;

namespace MonitorCatalogoProdutosECommerce.Tests.Helpers
{
    public class XmlMonitorTest
    {
        [Fact]
        public void RegrasDaAgenda()
        {
            var editada = "IntegrarMarcasCategorias[TrayVarejo]";
            var nova = "ProdutosAguardandoConsultaCatalogo[TrayVarejo]";

            Directory.CreateDirectory(ConfigurationManager.AppSettings["xmlFolderPath"]);
            // The file is rewritten before Check, so the test starts from this single entry
            // whatever earlier runs left behind.
            File.WriteAllText(Path.Combine(ConfigurationManager.AppSettings["xmlFolderPath"], ConfigurationManager.AppSettings["xmlFileName"]),
                $"<Agenda><Integracao Nome=\"{editada}\" Milissegundos=\"60000\" UltimaExecucao=\"\" /></Agenda>");

            // An existing entry keeps its interval; a missing one gets defaultTime.
            XmlMonitor.Check(new List<PlataformaIntegradorECommerce> { PlataformaIntegradorECommerce.TrayVarejo });
            Assert.Equal(60000, XmlMonitor.GetMilliseconds(editada));
            Assert.Equal(Convert.ToInt32(ConfigurationManager.AppSettings["defaultTime"]), XmlMonitor.GetMilliseconds(nova));

            // Never run: due. Run within the interval: not due. Interval passed: due.
            Assert.True(XmlMonitor.IsToBeExecuted(editada));
            // 59000 ms back is 1000 ms short of the 60000 ms interval, so the entry is not due.
            XmlMonitor.UpdateLastExecution(editada, DateTime.Now.AddMilliseconds(-59000));
            Assert.False(XmlMonitor.IsToBeExecuted(editada));
            // 60000 ms back, plus the time spent before the check, is at least the whole interval,
            // so the entry is due.
            XmlMonitor.UpdateLastExecution(editada, DateTime.Now.AddMilliseconds(-60000));
            Assert.True(XmlMonitor.IsToBeExecuted(editada));
        }
    }
}
