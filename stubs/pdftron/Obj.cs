// Stand-in for PDFTron's PDFNet SDK (pdftron.SDF.Obj and SDFDoc), which no registry here serves. It
// is not PDFNet: it holds only what the project calls, handed on to PDFsharp.
using System.Linq;
using PdfSharp.Pdf;

namespace pdftron.SDF
{
    /// <summary>
    /// A PDF object: a dictionary whose entries are found, put and erased by key, or a string.
    /// </summary>
    public class Obj
    {
        private readonly PdfItem _item;

        internal Obj(PdfItem item)
        {
            _item = item;
        }

        /// <summary>
        /// The entry under key, or null when there is none.
        /// </summary>
        public Obj FindObj(string key)
        {
            PdfItem item = ((PdfDictionary)_item).Elements["/" + key];
            return item != null ? new Obj(item) : null;
        }

        /// <summary>
        /// The bytes of a string object.
        /// </summary>
        public byte[] GetBuffer()
        {
            return ((PdfString)_item).Value.Select(c => (byte)c).ToArray();
        }

        public void Erase(string key)
        {
            ((PdfDictionary)_item).Elements.Remove("/" + key);
        }

        /// <summary>
        /// Puts the bytes under key as a string object, one character per byte.
        /// </summary>
        public void PutString(string key, byte[] value)
        {
            ((PdfDictionary)_item).Elements["/" + key] = new PdfString(new string(value.Select(b => (char)b).ToArray()), PdfStringEncoding.RawEncoding);
        }
    }

    public class SDFDoc
    {
        public enum SaveOptions
        {
            e_compatibility
        }
    }
}
