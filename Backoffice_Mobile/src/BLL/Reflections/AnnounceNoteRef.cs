/*
 * Maps a note's subject and body strings to the JSON keys noteSubject and noteBody on top of
 * Message, with disposal that only sets a flag on one guarded path shared by Dispose and the
 * finalizer.
 */
using Backoffice_Mobile.BLL.Generices;
using Newtonsoft.Json;
using System;

namespace Backoffice_Mobile.BLL.Reflections
{
    public class AnnounceNoteRef : Message, IDisposable
    {
        private bool _disposed;

        [JsonProperty("noteBody")]
        public string NoteBody { get; set; }

        [JsonProperty("noteSubject")]
        public String NoteSubject { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        ~AnnounceNoteRef()
        {
            Dispose(false);
        }
    }
}
