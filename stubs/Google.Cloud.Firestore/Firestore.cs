// Stand-in for the Google Cloud Firestore client library (not served by the package registry here).
// Holds only the members QuariLio calls. Each document is stored as a JSON file of its
// [FirestoreProperty] members at <temp>/firestore/<project id>/<document path>.json, so what the
// program writes can be read back.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Google.Cloud.Firestore
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FirestoreDataAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FirestorePropertyAttribute : Attribute
    {
    }

    public sealed class FirestoreDb
    {
        internal string Root { get; }

        private FirestoreDb(string projectId)
        {
            Root = Path.Combine(Path.GetTempPath(), "firestore", projectId);
        }

        public static FirestoreDb Create(string projectId)
        {
            if (string.IsNullOrEmpty(projectId))
                throw new ArgumentException("A project id is required.", nameof(projectId));
            return new FirestoreDb(projectId);
        }

        public DocumentReference Document(string path) => new DocumentReference(this, path);
    }

    public sealed class DocumentReference
    {
        private static readonly object Sync = new object();
        private readonly FirestoreDb _db;

        public string Path { get; }

        internal DocumentReference(FirestoreDb db, string path)
        {
            _db = db;
            Path = path;
        }

        private string FilePath => System.IO.Path.Combine(_db.Root, Path + ".json");

        public Task SetAsync(object documentData)
        {
            var fields = documentData.GetType()
                .GetProperties()
                .Where(p => p.GetCustomAttribute<FirestorePropertyAttribute>() != null)
                .ToDictionary(p => p.Name, p => p.GetValue(documentData));

            lock (Sync)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonSerializer.Serialize(fields));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Null when the document does not exist.
        /// </summary>
        public Task<DocumentSnapshot> GetSnapshotAsync()
        {
            lock (Sync)
            {
                return Task.FromResult(File.Exists(FilePath) ? new DocumentSnapshot(this) : null);
            }
        }

        public Task DeleteAsync()
        {
            lock (Sync)
            {
                File.Delete(FilePath);
            }
            return Task.CompletedTask;
        }
    }

    public sealed class DocumentSnapshot
    {
        public DocumentReference Reference { get; }

        internal DocumentSnapshot(DocumentReference reference)
        {
            Reference = reference;
        }
    }
}
