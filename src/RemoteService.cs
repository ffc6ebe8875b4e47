/*
 * Subclasses the library's remote data service, adding only a parameterless constructor.
 */
using System.Data.OleDb;
using C1.Data;


namespace DataLibrary
{
	public class RemoteService : C1.Data.RemoteDataService
	{
        public RemoteService()
        {
        }
    }
}
