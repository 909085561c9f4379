// Stand-in for PDFTron's PDFNet SDK (pdftron.SDF.Obj and SDFDoc), which no registry here serves. It
// is not PDFNet: it holds only what the project calls, handed on to PDFsharp.
using System;
using PdfSharp.Pdf;

namespace pdftron.SDF
{
    /// <summary>
    /// A PDF object: a dictionary whose entries are found, put and erased by key, or the bytes put
    /// under such a key.
    /// </summary>
    public class Obj
    {
        private readonly Func<PdfItem> _item;

        /// <summary>
        /// item gives the object each time it is used: the catalog of a document saved and read back
        /// is a new one.
        /// </summary>
        internal Obj(Func<PdfItem> item)
        {
            _item = item;
        }

        /// <summary>
        /// The entry under key, or null when there is none.
        /// </summary>
        public Obj FindObj(string key)
        {
            PdfObject item = ((PdfDictionary)_item()).Elements.GetObject("/" + key);
            return item != null ? new Obj(() => item) : null;
        }

        /// <summary>
        /// The bytes put by PutString.
        /// </summary>
        public byte[] GetBuffer()
        {
            return ((PdfDictionary)_item()).Stream.UnfilteredValue;
        }

        public void Erase(string key)
        {
            ((PdfDictionary)_item()).Elements.Remove("/" + key);
        }

        /// <summary>
        /// Puts the bytes under key. They are kept in a stream object, which PDFsharp writes and
        /// reads back byte for byte (a string object would be read back as text where the bytes
        /// begin like UTF-16).
        /// </summary>
        public void PutString(string key, byte[] value)
        {
            var dictionary = (PdfDictionary)_item();
            var holder = new PdfDictionary(dictionary.Owner);
            holder.CreateStream(value);
            dictionary.Owner.Internals.AddObject(holder);
            dictionary.Elements.SetReference("/" + key, holder);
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
