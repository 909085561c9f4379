// Stand-in for PDFTron's PDFNet SDK (pdftron.PDF.PDFDoc), which no registry here serves. It is not
// PDFNet: it holds only what the project calls, handed on to PDFsharp.
using System;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using pdftron.SDF;

namespace pdftron.PDF
{
    public class PDFDoc : IDisposable
    {
        private readonly PdfDocument _document;

        /// <summary>
        /// Reads the document from the stream's position on; the stream is not kept.
        /// </summary>
        public PDFDoc(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            _document = PdfReader.Open(copy, PdfDocumentOpenMode.Modify);
        }

        /// <summary>
        /// The document's catalog.
        /// </summary>
        public Obj GetRoot()
        {
            return new Obj(_document.Internals.Catalog);
        }

        public void Save(string path, SDFDoc.SaveOptions flags)
        {
            _document.Save(path);
        }

        public void Dispose()
        {
            _document.Dispose();
        }
    }
}
