// Stand-in for PDFTron's PDFNet SDK (pdftron.PDF.PDFDoc), which no registry here serves. It is not
// PDFNet: it holds only what the project calls, handed on to PDFsharp.
using System;
using System.IO;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using pdftron.SDF;

namespace pdftron.PDF
{
    /// <summary>
    /// A document that can be saved any number of times. Each save writes the objects as they are
    /// then, and the same objects give the same bytes: the loaded document's IDs and dates are kept.
    /// </summary>
    public class PDFDoc : IDisposable
    {
        private static readonly string[] XmpIdTags = { "<xmpMM:DocumentID>uuid:", "<xmpMM:InstanceID>uuid:" };

        private PdfDocument _document;

        /// <summary>
        /// Reads the document from the stream's position on; the stream is not kept.
        /// </summary>
        public PDFDoc(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            Load(copy.ToArray());
        }

        /// <summary>
        /// PDFsharp saves a document once, so each save is read back to go on with. Opened to be
        /// modified, a document gets a new second ID and modification date: the read ones are put back.
        /// </summary>
        private void Load(byte[] bytes)
        {
            _document = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
            using (var read = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Import))
            {
                if (read.Internals.SecondDocumentID.Length != 0)
                {
                    _document.Internals.SecondDocumentID = read.Internals.SecondDocumentID;
                }
                PdfItem modified = read.Info.Elements["/ModDate"];
                if (modified != null)
                {
                    _document.Info.Elements["/ModDate"] = modified;
                }
                else
                {
                    _document.Info.Elements.Remove("/ModDate");
                }
            }
        }

        /// <summary>
        /// The document's catalog. The Obj looks it up on each use, so that it outlasts a save.
        /// </summary>
        public Obj GetRoot()
        {
            return new Obj(() => _document.Internals.Catalog);
        }

        /// <summary>
        /// PDFsharp writes new XMP metadata on each save: the one read is dropped, so that it is not
        /// left behind unreachable, and the new one, the last object written, gets the trailer's IDs in
        /// place of its random ones.
        /// </summary>
        public void Save(string path, SDFDoc.SaveOptions flags)
        {
            _document.Internals.Catalog.Elements.Remove("/Metadata");
            var saved = new MemoryStream();
            _document.Save(saved);
            byte[] bytes = saved.ToArray();

            string text = Encoding.ASCII.GetString(bytes);
            Guid[] ids = { _document.Internals.FirstDocumentGuid, _document.Internals.SecondDocumentGuid };
            for (int i = 0; i < XmpIdTags.Length; i++)
            {
                int at = text.LastIndexOf(XmpIdTags[i], StringComparison.Ordinal);
                if (at >= 0)
                {
                    Encoding.ASCII.GetBytes(ids[i].ToString(), 0, 36, bytes, at + XmpIdTags[i].Length);
                }
            }

            File.WriteAllBytes(path, bytes);
            _document.Dispose();
            Load(bytes);
        }

        public void Dispose()
        {
            _document.Dispose();
        }
    }
}
