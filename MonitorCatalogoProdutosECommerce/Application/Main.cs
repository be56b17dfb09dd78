/*
 * Runs as a Windows service. For each e-commerce platform returned by the dictionary service, it
 * starts one worker thread per enabled task kind: products awaiting catalogue lookup, products
 * awaiting catalogue registration, and brands and categories. The constructor loads the platform
 * list and raises the static run flags; StartUp logs settings, prepares XmlMonitor and starts the
 * threads. Each thread loops in DoWork: when XmlMonitor reports its entry as due, it runs the
 * matching shared service under a lock on that service, records the start time, then waits in
 * SyncMonitor for the entry's interval. ShutDown sets the per-kind stop flags and pulses the locks
 * so waiting threads leave their loops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.ServiceProcess;
using System.Threading;
using MonitorCatalogoProdutosECommerce.Business.Interfaces;
using MonitorCatalogoProdutosECommerce.Enums;
using MonitorCatalogoProdutosECommerce.Helpers;
using Serilog;

namespace MonitorCatalogoProdutosECommerce.Application
{
    public class Main : ServiceBase
    {
        /// <summary>
        /// Logged at start-up together with _dataVersao; nothing else in the class reads either
        /// value.
        /// </summary>
        private readonly string _versaoMonitor = "1.0.0";
        private readonly string _dataVersao = "26/11/2021 17:00:00";
        /// <summary>
        /// Each task kind has its own lock, stop flag and run flag; every platform's thread for
        /// that kind shares them, so a stop wakes them all with PulseAll.
        /// </summary>
        private static readonly object SyncAguardandoConsultaCatalogo = new object();
        private static volatile bool _stoppingAguardandoConsultaCatalogo = false;
        private static volatile bool _rodarAguardandoConsultaCatalogo = false;
        /// <summary>
        /// Reassigned for each platform in StartUp, so it ends up referencing the thread started
        /// for the last platform in the list; the same holds for the other two thread fields.
        /// </summary>
        private static Thread _workerThreadAguardandoConsultaCatalogo;
        private static readonly object SyncAguardandoCadastramentoCatalago = new object();
        private static volatile bool _stoppingAguardandoCadastramentoCatalago = false;
        private static volatile bool _rodarAguardandoCadastramentoCatalago = false;
        private static Thread _workerThreadAguardandoCadastramentoCatalago;
        private static readonly object SyncIntegracaoMarcasCategorias = new object();
        private static volatile bool _stoppingIntegracaoMarcasCategorias = false;
        private static volatile bool _rodarIntegracaoMarcasCategorias = false;
        private static Thread _workerThreadIntegracaoMarcasCategorias;
        /// <summary>
        /// One service instance per kind is shared by every platform's thread of that kind;
        /// ServiceExecutor locks on the instance itself.
        /// </summary>
        private readonly IIntegracaoProdutosAguardandoConsultaService _produtosAguardandoConsultaService;
        private readonly IIntegracaoProdutosAguardandoCadastroService _produtosAguardandoCadastroService;
        private readonly IIntegrarMarcasECategoriasECommerceService _integrarMarcasECategoriasECommerceService;
        private readonly IDictionaryIntegrationService _dictionaryIntegrationService;
        private readonly ILogger _logger;
        /// <summary>
        /// Static and filled by the constructor; StartUp iterates it, so an empty list starts no
        /// threads.
        /// </summary>
        private static IList<PlataformaIntegradorECommerce> listaIntegradores;

        /// <summary>
        /// Only ever sets the static run flags to true, never back to false, so a flag raised by
        /// one instance stays raised for any later instance in the same process.
        /// </summary>
        public Main(bool rodarAguardandoConsultaCatalogo, bool rodarAguardandoCadastramentoCatalago, bool rodarIntegrarMarcasECategoriasECommerce, IIntegracaoProdutosAguardandoConsultaService produtosAguardandoConsultaService, IIntegracaoProdutosAguardandoCadastroService produtosAguardandoCadastroService, IIntegrarMarcasECategoriasECommerceService integrarMarcasECategoriasECommerceService, IDictionaryIntegrationService dictionaryIntegrationService, ILogger logger)
        {
            InitializeComponent();
            _produtosAguardandoConsultaService = produtosAguardandoConsultaService;
            _produtosAguardandoCadastroService = produtosAguardandoCadastroService;
            _integrarMarcasECategoriasECommerceService = integrarMarcasECategoriasECommerceService;
            _dictionaryIntegrationService = dictionaryIntegrationService;
            _logger = logger;

            // Loaded once here; StartUp iterates this list and does not fetch it again.
            listaIntegradores = _dictionaryIntegrationService.ObterListaIntegradoresMonitor();

            if (rodarAguardandoConsultaCatalogo)
                _rodarAguardandoConsultaCatalogo = true;

            if (rodarAguardandoCadastramentoCatalago)
                _rodarAguardandoCadastramentoCatalago = true;

            if (rodarIntegrarMarcasECategoriasECommerce)
                _rodarIntegracaoMarcasCategorias = true;
        }

        /// <summary>
        /// When true, it overrides the three per-kind flags in StartUp; it is read only there, so
        /// SetRodarTodasThreads must be called before StartUp to have any effect.
        /// </summary>
        private static volatile bool _rodarTodasThreads = false;

        public void SetRodarTodasThreads()
        {
            _rodarTodasThreads = true;
        }

        protected override void OnStart(string[] args)
        {
            // StartUp returns once the threads are started, so OnStart does not block while the
            // work runs.
            StartUp();
            base.OnStart(args);
        }

        public void StartUp()
        {
            _logger.Information("");
            _logger.Information("Monitor Integração Catálogo Padrão iniciado."); _logger.Information("");
            _logger.Information("");
            _logger.Information($"#### - Versão Monitor: {_versaoMonitor} - ####"); _logger.Information("");
            _logger.Information($"#### - Data Versão: {_dataVersao} - ####");
            _logger.Information("");
            _logger.Information("");

            // A missing key logs as an empty value, because AppSettings returns null for it and
            // interpolation renders null as empty.
            _logger.Information($"ApiEnterprise: {ConfigurationManager.AppSettings["apiEnterprise"]}");
            _logger.Information($"Login ApiEnterprise: {ConfigurationManager.AppSettings["loginApiEnterprise"]}");
            _logger.Information($"logInfoFolderPath: {ConfigurationManager.AppSettings["logInfoFolderPath"]}");
            _logger.Information($"logErrorFolderPath: {ConfigurationManager.AppSettings["logErrorFolderPath"]}");
            _logger.Information($"xmlFolderPath: {ConfigurationManager.AppSettings["xmlFolderPath"]}");
            _logger.Information($"xmlFileName: {ConfigurationManager.AppSettings["xmlFileName"]}");
            _logger.Information($"defaultTime: {ConfigurationManager.AppSettings["defaultTime"]}");
            _logger.Information($"pageSize: {ConfigurationManager.AppSettings["pageSize"]}");
            _logger.Information($"defaultCulture: {ConfigurationManager.AppSettings["defaultCulture"]}");
            _logger.Information("");

            // XmlMonitor is used statically, with the logger handed over before Check runs over
            // the platform list.
            XmlMonitor.SetLogger(_logger);
            XmlMonitor.Check(listaIntegradores);

            // Built once from defaultCulture and applied to every worker thread, so formatting
            // inside the services follows that setting rather than the host's culture; a missing
            // setting passes null to CultureInfo, which throws ArgumentNullException before any
            // thread starts.
            var culture = new CultureInfo(ConfigurationManager.AppSettings["defaultCulture"]);

            // With N platforms and all three kinds enabled, 3N threads start, each bound to one
            // platform and one kind.
            foreach (var integrador in listaIntegradores)
            {
                if (_rodarAguardandoConsultaCatalogo || _rodarTodasThreads)
                {
                    // Names the XmlMonitor entry for this kind and platform, for example
                    // ProdutosAguardandoConsultaCatalogo[VTEX]; xmlName and integrador are local
                    // to this iteration, so each lambda captures its own platform rather than the
                    // last one.
                    string xmlName = TipoIntegracao.ProdutosAguardandoConsultaCatalogo.ToString() + $"[{integrador}]";

                    _workerThreadAguardandoConsultaCatalogo = new Thread(() => { DoWork(IdentificadorThread.IntegrarProdutosAguardandoConsultaCatalogo, xmlName, integrador); });
                    _workerThreadAguardandoConsultaCatalogo.CurrentCulture = culture;
                    _workerThreadAguardandoConsultaCatalogo.CurrentUICulture = culture;
                    // Threads created this way are foreground threads by default, so a running
                    // worker keeps the process alive until its loop ends.
                    _workerThreadAguardandoConsultaCatalogo.Start();
                }

                if (_rodarAguardandoCadastramentoCatalago || _rodarTodasThreads)
                {
                    string xmlName = TipoIntegracao.ProdutosAguardandoCadastramentoCatalago.ToString() + $"[{integrador}]";

                    _workerThreadAguardandoCadastramentoCatalago = new Thread(() => DoWork(IdentificadorThread.IntegrarProdutosAguardandoCadastramentoCatalago, xmlName, integrador));
                    _workerThreadAguardandoCadastramentoCatalago.CurrentCulture = culture;
                    _workerThreadAguardandoCadastramentoCatalago.CurrentUICulture = culture;
                    _workerThreadAguardandoCadastramentoCatalago.Start();
                }

                if (_rodarIntegracaoMarcasCategorias || _rodarTodasThreads)
                {
                    string xmlName = TipoIntegracao.IntegrarMarcasCategorias.ToString() + $"[{integrador}]";

                    _workerThreadIntegracaoMarcasCategorias = new Thread(() => DoWork(IdentificadorThread.IntegrarMarcasCategorias, xmlName, integrador));
                    _workerThreadIntegracaoMarcasCategorias.CurrentCulture = culture;
                    _workerThreadIntegracaoMarcasCategorias.CurrentUICulture = culture;
                    _workerThreadIntegracaoMarcasCategorias.Start();
                }
            }
        }

        protected override void OnStop()
        {
            ShutDown();
            base.OnStop();
        }

        /// <summary>
        /// Returns without waiting for the workers; a thread in the middle of a service call
        /// finishes that call and then stops at its next SyncMonitor check.
        /// </summary>
        public void ShutDown()
        {
            // PulseAll wakes every platform's waiting thread of the kind, so each sees the stop flag.
            lock (SyncAguardandoConsultaCatalogo)
            {
                // The flag is set while holding the same lock SyncMonitor holds when it checks the
                // flag. A thread therefore either sees the flag before it waits or is woken by the
                // pulse while waiting.
                _stoppingAguardandoConsultaCatalogo = true;
                Monitor.PulseAll(SyncAguardandoConsultaCatalogo);
            }

            lock (SyncAguardandoCadastramentoCatalago)
            {
                _stoppingAguardandoCadastramentoCatalago = true;
                Monitor.PulseAll(SyncAguardandoCadastramentoCatalago);
            }

            lock (SyncIntegracaoMarcasCategorias)
            {
                _stoppingIntegracaoMarcasCategorias = true;
                Monitor.PulseAll(SyncIntegracaoMarcasCategorias);
            }
        }

        /// <summary>
        /// Loops until SyncMonitor reports a stop; when the schedule says not to run, it waits an
        /// interval before checking again.
        /// </summary>
        private void DoWork(IdentificadorThread identificador, string xmlName, PlataformaIntegradorECommerce integrador)
        {
            while (true)
            {
                // This check sits outside the try block, so an exception thrown by IsToBeExecuted
                // ends the thread rather than being logged.
                if (XmlMonitor.IsToBeExecuted(xmlName))
                {
                    try
                    {
                        // Captured before the run and passed to UpdateLastExecution, so the
                        // recorded time is when the run began, not when it ended.
                        DateTime agora = DateTime.Now;

                        _logger.Information("");
                        _logger.Information($"Thread [{identificador}({integrador})] - Processo iniciado - {DateTime.Now}");

                        ServiceExecutor(identificador, integrador);

                        // Skipped when ServiceExecutor throws, so a failed run is not recorded as
                        // an execution and the loop goes on to SyncMonitor.
                        XmlMonitor.UpdateLastExecution(xmlName, agora);

                        _logger.Information($"Thread [{identificador}({integrador})] - Processo finalizado - {DateTime.Now}");
                    }
                    catch (Exception ex)
                    {
                        // Unwraps one level. When the inner exception is an AggregateException,
                        // each of its exceptions is logged, preferring that exception's own inner
                        // message; otherwise the outer exception's inner message is logged,
                        // falling back to its own message. For example, an exception wrapping an
                        // AggregateException of two failures yields two error lines.
                        if (ex.InnerException is AggregateException exceptions)
                        {
                            foreach (var iex in exceptions.InnerExceptions)
                            {
                                if (iex.InnerException == null)
                                    _logger.Error($"Thread [{identificador}] - Error: {iex.Message} - {DateTime.Now}");
                                else
                                    _logger.Error($"Thread [{identificador}] - Error: {iex.InnerException.Message} - {DateTime.Now}");
                            }
                        }
                        else
                        {
                            if (ex.InnerException == null)
                                _logger.Error($"Thread [{identificador}] - Error: {ex.Message} - {DateTime.Now}");
                            else
                                _logger.Error($"Thread [{identificador}] - Error: {ex.InnerException.Message} - {DateTime.Now}");
                        }
                    }
                }

                // Reached whether or not the task was due, so a thread waits between checks and
                // sees a stop request.
                if (SyncMonitor(identificador, xmlName))
                    break;
            }
        }

        /// <summary>
        /// Each call gives the shared service the repository for this platform before running it;
        /// threads for different platforms use the same service instance, so they take turns on it.
        /// </summary>
        private void ServiceExecutor(IdentificadorThread identificador, PlataformaIntegradorECommerce integrador)
        {
            switch (identificador)
            {
                case IdentificadorThread.IntegrarProdutosAguardandoConsultaCatalogo:
                    // Setting the repository and running inside the same lock keeps another
                    // platform's thread from swapping the repository during this run.
                    lock (_produtosAguardandoConsultaService)
                    {
                        _produtosAguardandoConsultaService.SetIntegradorRepository(_dictionaryIntegrationService.ObterRepositorioIntegrador(integrador));
                        _produtosAguardandoConsultaService.IntegrarProdutosAguardandoConsulta();
                    }
                    break;
                case IdentificadorThread.IntegrarProdutosAguardandoCadastramentoCatalago:
                    lock (_produtosAguardandoCadastroService)
                    {
                        _produtosAguardandoCadastroService.SetIntegradorRepository(_dictionaryIntegrationService.ObterRepositorioIntegrador(integrador));
                        _produtosAguardandoCadastroService.IntegrarProdutosAguardandoCadastro();
                    }
                    break;
                case IdentificadorThread.IntegrarMarcasCategorias:
                    lock (_integrarMarcasECategoriasECommerceService)
                    {
                        _integrarMarcasECategoriasECommerceService.SetIntegradorRepository(_dictionaryIntegrationService.ObterRepositorioIntegrador(integrador));
                        _integrarMarcasECategoriasECommerceService.Executar();
                    }
                    break;
                // An identifier with no case does nothing, and DoWork still records the run as
                // executed.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns true when the thread's stop flag is set, whether before waiting or after being
        /// woken; otherwise it waits for the entry's interval and returns false so DoWork loops
        /// again. Monitor.Wait releases the lock while waiting, which lets ShutDown take it, set
        /// the flag and pulse.
        /// </summary>
        private bool SyncMonitor(IdentificadorThread identificador, string xmlName)
        {
            switch (identificador)
            {
                case IdentificadorThread.IntegrarProdutosAguardandoConsultaCatalogo:
                    lock (SyncAguardandoConsultaCatalogo)
                    {
                        if (_stoppingAguardandoConsultaCatalogo) return true;

                        // Asked for on every cycle; for example, 300000 gives a wait of about five
                        // minutes unless a stop pulse arrives first.
                        int milissegundos = XmlMonitor.GetMilliseconds(xmlName);

                        // Roughly milissegundos long; the two Now readings may differ
                        // slightly.
                        TimeSpan ts = DateTime.Now.AddMilliseconds(milissegundos) - DateTime.Now;

                        _logger.Information($"Thread [{identificador}] - Próxima execução em: {DateTime.Now.AddMilliseconds(milissegundos)}");

                        // A negative interval other than exactly -1 ms makes Monitor.Wait throw,
                        // and this call sits outside DoWork's try block.
                        Monitor.Wait(SyncAguardandoConsultaCatalogo, ts);

                        // Checked again after waking, because the wait ends either on timeout or
                        // on ShutDown's pulse.
                        if (_stoppingAguardandoConsultaCatalogo) return true;
                    }

                    break;
                case IdentificadorThread.IntegrarProdutosAguardandoCadastramentoCatalago:
                    // Same sequence as the lookup branch, on this kind's own lock, flag and
                    // XmlMonitor entry.
                    lock (SyncAguardandoCadastramentoCatalago)
                    {
                        if (_stoppingAguardandoCadastramentoCatalago) return true;

                        int milissegundos = XmlMonitor.GetMilliseconds(xmlName);

                        TimeSpan ts = DateTime.Now.AddMilliseconds(milissegundos) - DateTime.Now;

                        _logger.Information($"Thread [{identificador}] - Próxima execução em: {DateTime.Now.AddMilliseconds(milissegundos)}");

                        Monitor.Wait(SyncAguardandoCadastramentoCatalago, ts);

                        if (_stoppingAguardandoCadastramentoCatalago) return true;
                    }

                    break;
                case IdentificadorThread.IntegrarMarcasCategorias:

                    // Same sequence as the lookup branch, on the brands and categories lock and
                    // flag.
                    lock (SyncIntegracaoMarcasCategorias)
                    {
                        if (_stoppingIntegracaoMarcasCategorias) return true;

                        int milissegundos = XmlMonitor.GetMilliseconds(xmlName);

                        TimeSpan ts = DateTime.Now.AddMilliseconds(milissegundos) - DateTime.Now;

                        _logger.Information($"Thread [{identificador}] - Próxima execução em: {DateTime.Now.AddMilliseconds(milissegundos)}");

                        Monitor.Wait(SyncIntegracaoMarcasCategorias, ts);

                        if (_stoppingIntegracaoMarcasCategorias) return true;
                    }
                    break;
            }

            // Reached after a wait that timed out or was pulsed with no stop requested.
            return false;
        }

        #region Component Designer generated code

        private IContainer components = null;

        /// <summary>
        /// Disposes the designer container only when called with disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called first in the constructor; sets the name the ServiceBase reports for this service.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Main";
        }

        #endregion
    }
}
