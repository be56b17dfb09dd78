using MonitorCatalogoProdutosECommerce.Enums;
using Serilog;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MonitorCatalogoProdutosECommerce.Helpers
{
    /// <summary>
    /// The schedule of the worker threads, kept in the file xmlFolderPath/xmlFileName: one entry per
    /// key such as "ProdutosAguardandoConsultaCatalogo[TrayVarejo]", with its interval in
    /// milliseconds and its last execution. The file is read on every call, so the threads that
    /// share it see each other's updates, and one lock keeps their writes apart.
    /// </summary>
    public static class XmlMonitor
    {
        private static readonly object _sync = new object();
        private static ILogger _logger;

        private static string CaminhoArquivo => Path.Combine(ConfigurationManager.AppSettings["xmlFolderPath"], ConfigurationManager.AppSettings["xmlFileName"]);

        public static void SetLogger(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Adds an entry, with defaultTime as its interval, for each task and platform that lacks
        /// one; existing entries are kept as they are. Then logs every entry.
        /// </summary>
        public static void Check(IList<PlataformaIntegradorECommerce> integradores)
        {
            lock (_sync)
            {
                var documento = Carregar();

                foreach (var integrador in integradores)
                {
                    foreach (TipoIntegracao tipo in Enum.GetValues(typeof(TipoIntegracao)))
                    {
                        var nome = $"{tipo}[{integrador}]";

                        if (Entrada(documento, nome) == null)
                            documento.Root.Add(new XElement("Integracao", new XAttribute("Nome", nome), new XAttribute("Milissegundos", ConfigurationManager.AppSettings["defaultTime"]), new XAttribute("UltimaExecucao", "")));
                    }
                }

                Salvar(documento);

                foreach (var entrada in documento.Root.Elements("Integracao"))
                    _logger?.Information($"Agenda: {entrada.Attribute("Nome").Value} - intervalo: {entrada.Attribute("Milissegundos").Value} ms - última execução: {entrada.Attribute("UltimaExecucao").Value}");
            }
        }

        /// <summary>
        /// True when the entry never ran or its interval has passed since its last execution.
        /// </summary>
        public static bool IsToBeExecuted(string nome)
        {
            lock (_sync)
            {
                var entrada = Entrada(Carregar(), nome);
                var ultimaExecucao = entrada.Attribute("UltimaExecucao").Value;

                if (string.IsNullOrEmpty(ultimaExecucao))
                    return true;

                return DateTime.Now - DateTime.Parse(ultimaExecucao, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) >= TimeSpan.FromMilliseconds(Milissegundos(entrada));
            }
        }

        public static int GetMilliseconds(string nome)
        {
            lock (_sync)
            {
                return Milissegundos(Entrada(Carregar(), nome));
            }
        }

        public static void UpdateLastExecution(string nome, DateTime ultimaExecucao)
        {
            lock (_sync)
            {
                var documento = Carregar();

                Entrada(documento, nome).SetAttributeValue("UltimaExecucao", ultimaExecucao.ToString("o", CultureInfo.InvariantCulture));
                Salvar(documento);
            }
        }

        private static int Milissegundos(XElement entrada)
        {
            return int.Parse(entrada.Attribute("Milissegundos").Value, CultureInfo.InvariantCulture);
        }

        private static XElement Entrada(XDocument documento, string nome)
        {
            return documento.Root.Elements("Integracao").FirstOrDefault(entrada => (string)entrada.Attribute("Nome") == nome);
        }

        private static XDocument Carregar()
        {
            return File.Exists(CaminhoArquivo) ? XDocument.Load(CaminhoArquivo) : new XDocument(new XElement("Agenda"));
        }

        private static void Salvar(XDocument documento)
        {
            Directory.CreateDirectory(ConfigurationManager.AppSettings["xmlFolderPath"]);
            documento.Save(CaminhoArquivo);
        }
    }
}
