// Does the web host's part for RemoteService: calls one web method with the arguments given and
// writes the DataSet it returns as the host puts it on the wire (schema plus diffgram).
using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using DataLibrary;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || !(args[0] == "Fill" || args[0] == "Update" && args.Length == 3))
        {
            Console.Error.WriteLine("usage: Example Fill <dataset> [condition] | Example Update <dataset> <file>");
            return 2;
        }
        var service = new RemoteService();
        var serializer = new XmlSerializer(typeof(DataSet));
        DataSet result;
        if (args[0] == "Fill")
            result = service.Fill(args[1], args.Length > 2 ? args[2] : null);
        else
            using (FileStream changes = File.OpenRead(args[2]))
                result = service.Update(args[1], (DataSet)serializer.Deserialize(changes));
        serializer.Serialize(Console.Out, result);
        Console.WriteLine();
        return 0;
    }
}
