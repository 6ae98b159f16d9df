// Starts the web-service stand-in: dotnet run --project stubs/WebService -- [--urls URL]
using System;
using System.Linq;
using System.Threading.Tasks;
using Garlatix.WebService;
using Microsoft.Extensions.Hosting;

string url = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080/";
await using var app = await ServicioWeb.Start(url);
Console.WriteLine("Servicio web en " + ServicioWeb.Address(app));
await app.WaitForShutdownAsync();
