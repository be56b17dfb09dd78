// Replacements of the two outside APIs that the service calls, for a machine that cannot reach them:
// the API Enterprise and the Tray Varejo catalogue API. Each listens on 127.0.0.1 at the address that
// the service's App.config (the first argument) gives it, keeps its records in memory from the seed
// JSON in seed/, and checks the credentials and tokens that App.config holds.
using System.Xml.Linq;
using Replacements;

var configuracao = XDocument.Load(args[0]).Descendants("add").ToDictionary(e => (string)e.Attribute("key"), e => (string)e.Attribute("value"));
var pasta = AppContext.BaseDirectory;

var servidores = new[]
{
    ApiEnterprise.Criar(new Uri(configuracao["apiEnterprise"]), configuracao, Path.Combine(pasta, "seed", "api-enterprise.json")),
    CatalogoTrayVarejo.Criar(new Uri(configuracao["CatalogoTrayVarejoUrlApi"]), configuracao, Path.Combine(pasta, "seed", "catalogo-tray-varejo.json"), Path.Combine(pasta, "imagens"))
};

await Task.WhenAll(servidores.Select(servidor => servidor.StartAsync()));
Console.WriteLine("Replacements ready");
await Task.WhenAll(servidores.Select(servidor => servidor.WaitForShutdownAsync()));
