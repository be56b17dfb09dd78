// Stand-in for the Windows Service Control Manager's System.ServiceProcess.ServiceBase, compiled into
// the program only when it is not built on Windows. Run calls OnStart, keeps the process up until
// SIGTERM or Ctrl+C, then calls OnStop; nothing else of the real class is rebuilt.
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

namespace System.ServiceProcess
{
    public class ServiceBase : Component
    {
        public string ServiceName { get; set; }

        protected virtual void OnStart(string[] args)
        {
        }

        protected virtual void OnStop()
        {
        }

        public static void Run(ServiceBase service)
        {
            using var parar = new ManualResetEventSlim(false);
            void Sinal(PosixSignalContext contexto)
            {
                contexto.Cancel = true;
                parar.Set();
            }

            using var sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Sinal);
            using var sigint = PosixSignalRegistration.Create(PosixSignal.SIGINT, Sinal);

            service.OnStart(Environment.GetCommandLineArgs());
            parar.Wait();
            service.OnStop();
        }
    }
}
