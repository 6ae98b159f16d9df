// Starts the phone stand-in with the app:
// dotnet run --project stubs/Phone -- [--webservice URL] [--location LAT,LON] [--preferences FILE]
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Garlatix.Phone;
using Xamarin.Essentials;

string Option(string name) => args.SkipWhile(a => a != name).Skip(1).FirstOrDefault();

string webService = Option("--webservice") ?? Phone.DefaultWebService;
string preferences = Option("--preferences") ?? Path.Combine(Path.GetTempPath(), "garlatix-phone-preferences.json");
Location location = null;
if (Option("--location") is string latLon)
{
    string[] parts = latLon.Split(',');
    location = new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
}

using var phone = new Phone(webService, preferences, location);
Console.WriteLine(phone.Do("show"));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim() != "")
        Console.WriteLine(phone.Do(line));
}
