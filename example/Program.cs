// Does the web host's part for RemoteService: calls one web method with the arguments given and
// writes the DataSet it returns as the host puts it on the wire (schema plus diffgram).
using System;
using System.Data;
using System.Xml.Serialization;
using DataLibrary;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2 || args[0] != "Fill")
        {
            Console.Error.WriteLine("usage: Example Fill <dataset> [condition]");
            return 2;
        }
        var service = new RemoteService();
        var serializer = new XmlSerializer(typeof(DataSet));
        DataSet result = service.Fill(args[1], args.Length > 2 ? args[2] : null);
        serializer.Serialize(Console.Out, result);
        Console.WriteLine();
        return 0;
    }
}
