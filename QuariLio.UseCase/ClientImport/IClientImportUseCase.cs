using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.ClientImport
{
    public interface IClientImportUseCase
    {
        /// <summary>
        /// Makes the workplace's client list equal the import: new clients are added, known ones
        /// updated and the ones missing from the import removed. Invalid rows are reported, not thrown.
        /// </summary>
        Task<ImportResults> ImportClients(Guid workplaceId, ImportClient[] clients);

        public class ImportClient
        {
            public string BirthNumber { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public bool IsRegistered { get; set; }
        }

        public class ImportResults
        {
            public int Created { get; set; }
            public int Updated { get; set; }
            public int Deleted { get; set; }
            public List<ImportError> Errors { get; set; } = new List<ImportError>();
        }

        public class ImportError
        {
            /// <summary>
            /// Zero-based position of the row in the import.
            /// </summary>
            public int Row { get; set; }
            public string BirthNumber { get; set; }
            public string Message { get; set; }
        }
    }
}
