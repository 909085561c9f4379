/*
 * Keeps the ordered list of signature records that belong to one PDF and moves that list into and
 * out of the document. Records are read from bytes appended after the PDF content or from a byte
 * string stored under a fixed key in the document root. In both layouts each record is followed by
 * a fixed-size tail that gives its length, so reading walks backward from the end. A leading DRAW
 * block carries a map from signature number to a drawn flag; it is kept in _signaturesDrawed and
 * copied onto each signature. New signatures are numbered one above the current maximum, and a
 * parent signature can adopt every signature that has none, re-signing each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using pdftron.PDF;
using pdftron.SDF;
using System.Runtime.InteropServices;
using SynoVel.Providers;
using UKeyInfo;
using SynoVel.Helper;
using System.Security.Cryptography.X509Certificates;

namespace SynoVel
{
    [ComVisible(false)]
    internal class PdfSignatureStack
    {
        /// <summary>
        /// List order is the order the records were written. LastSignature and the first-match
        /// lookups depend on it, while numbering uses the highest Number.
        /// </summary>
        private readonly List<PdfSignature> _signatures = new List<PdfSignature>();
        private const string SignatureObjectKey = "__XdPdfSigner__";
        private const string DrawMagicString = "DRAW";

        /// <summary>
        /// Drawn flag per signature number. It stays null until SetDrawed or
        /// InitSignaturesDrawedProperty creates it, and its entries may name numbers that have no
        /// signature in the list.
        /// </summary>
        private Dictionary<int, bool> _signaturesDrawed;

        public IEnumerable<PdfSignature> Signatures
        {
            get { return _signatures; }
        }

        public int Count
        {
            get { return _signatures.Count; }
        }

        /// <summary>
        /// Linear search. When numbers repeat, the earliest in list order wins, and no match gives
        /// null.
        /// </summary>
        public PdfSignature GetBySignatureNumber(int signatureNumber)
        {
            foreach (PdfSignature signature in _signatures)
            {
                if (signature.Number == signatureNumber)
                {
                    return signature;
                }
            }
            return null;
        }

        /// <summary>
        /// Last by list position, which need not be the highest number.
        /// </summary>
        public PdfSignature LastSignature
        {
            get
            {
                if (_signatures.Count == 0)
                {
                    return null;
                }
                return _signatures[_signatures.Count - 1];
            }
        }

        /// <summary>
        /// Returns the highest-numbered signature whose IsValid is true, skipping the one given by
        /// reference. Gives null when none qualifies or the stack is empty.
        /// </summary>
        public PdfSignature FindMaxValidExcept(PdfSignature exceptSignature)
        {
            PdfSignature maxValid = null;
            foreach (PdfSignature ps in _signatures)
            {
                if (ps != exceptSignature && ps.IsValid && (maxValid == null || ps.Number > maxValid.Number)) maxValid = ps;
            }
            return maxValid;
        }

        /// <summary>
        /// Builds a new record numbered one above the current maximum and appends it. When
        /// PdfSignature.NewInstance returns null, the stack is left unchanged.
        /// </summary>
        public PdfSignature VerifyHashPush(X509Certificate2 certificate, byte[] hashBytes, PdfStamp stamp, UserInfo userInfo, DateTimeValue value)
        {
            PdfSignature signature = PdfSignature.NewInstance(NextSignatureNumber(), certificate, hashBytes, stamp, userInfo, value, null);

            if (signature == null) return null;

            Add(signature);
            return signature;
        }

        /// <summary>
        /// Adds a new parent record with no stamp and makes it the parent of every other signature
        /// that had none. Returns false as soon as any SignSelf fails; the parent and the children
        /// already changed stay as they are.
        /// </summary>
        public bool VerifyHashPushParent(X509Certificate2 certificate, byte[] hashBytes, UserInfo userInfo, DateTimeValue value)
        {
            PdfSignature parent = VerifyHashPush(certificate, hashBytes, null, userInfo, value);
            if (parent == null)
            {
                return false;
            }

            foreach (PdfSignature signature in _signatures)
            {
                if (signature != parent && signature.Parent == null)
                {
                    signature.ParentSignatureNumber = parent.Number;
                    signature.Parent = parent;
                    // Each child's own results are copied into its ByParent fields before it is
                    // re-signed under the parent's certificate and timestamp.
                    signature.ValidationByParent = signature.Validation;
                    signature.Timestamp = parent.Timestamp;
                    signature.SelfValidationByParent = signature.SelfValidation;
                    if (!signature.SignSelf(certificate)) return false;
                    parent.AddChild(signature);
                    
                    // A valid export signature hands its original document hash to the parent,
                    // which must then be re-signed so that its self-check covers the new value.
                    if (signature.Type == SignatureType.ExportSignature && signature.IsValid && signature.OriginalDocHash != null)
                    {
                        parent.OriginalDocHash = signature.OriginalDocHash;
                        if (!parent.SignSelf(certificate)) return false;
                    }
                }
            }

            // == on byte arrays compares references, so this runs only while the parent's
            // OriginalDocHash is still the very array passed as hashBytes, meaning no export child
            // replaced it. The hash then comes from the highest-numbered valid signature other
            // than the parent, if there is one.
            if (parent.OriginalDocHash == hashBytes)
            {
                PdfSignature maxValid = FindMaxValidExcept(parent);
                if (maxValid != null)
                {
                    parent.OriginalDocHash = maxValid.OriginalDocHash;
                    if (!parent.SignSelf(certificate)) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Overwrites the timestamp of every signature in the stack with value.Data, not only the
        /// parent's. A null value throws NullReferenceException.
        /// </summary>
        public void ChangeParentTsa(DateTimeValue value)
        {
            foreach (PdfSignature signature in _signatures)
            {
                signature.Timestamp = value.Data;
            }
        }

        /// <summary>
        /// A Number of zero or less is replaced by one above the current maximum, so records read
        /// without a number still get unique ones. Positive numbers are kept even if they repeat.
        /// </summary>
        public void Add(PdfSignature signature)
        {
            if (signature.Number <= 0)
            {
                signature.Number = NextSignatureNumber();
            }

            _signatures.Add(signature);
        }

        /// <summary>
        /// On an empty stack this gives 1; with numbers 2 and 5 it gives 6.
        /// </summary>
        public int NextSignatureNumber()
        {
            return MaxSignatureNumber() + 1;
        }

        /// <summary>
        /// Starts from 0, so an empty stack, or one holding only non-positive numbers, returns 0.
        /// </summary>
        public int MaxSignatureNumber()
        {
            int maxSignatureNumber = 0;

            foreach (PdfSignature signature in _signatures)
            {
                if (signature.Number > maxSignatureNumber)
                {
                    maxSignatureNumber = signature.Number;
                }
            }

            return maxSignatureNumber;
        }

        /// <summary>
        /// First match in list order by PdfSignature.Similar, or null when none matches.
        /// </summary>
        public PdfSignature FindSimilar(PdfSignature signature)
        {
            foreach (PdfSignature pdfSignature in _signatures)
            {
                if (pdfSignature.Similar(signature))
                {
                    return pdfSignature;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads records from the end of the stream backward and appends them to the stack.
        /// contentLength starts as the whole stream length and loses one record plus one tail for
        /// each record read, so it ends as the byte count before the first record.
        /// </summary>
        private void PushStream(Stream stream, out int contentLength)
        {
            int earlierCount = _signatures.Count;
            stream.Seek(0, SeekOrigin.Begin);
            contentLength = (int)stream.Length;

            // A stream shorter than one tail holds no records, and contentLength stays the full
            // length.
            long streamSeek = stream.Length - PdfSignature.TailLength;

            if (streamSeek < 0)
            {
                return;
            }

            stream.Position = streamSeek;
            byte[] fixedBuffer = new byte[PdfSignature.TailLength];
            int retrieveBytesLength;
            // Each pass reads a tail and takes the record length from it. It stops on a short
            // read, on a length of zero or less, or on a length that would reach before the stream
            // start.
            while (stream.Read(fixedBuffer, 0, fixedBuffer.Length) == fixedBuffer.Length && (retrieveBytesLength = PdfSignature.ParseTailBytes(fixedBuffer)) > 0 && PdfSignature.TailLength + retrieveBytesLength <= stream.Position)
            {
                // Position is just past the tail here, so the record starts tail plus length bytes
                // back. With 1000 bytes, TailLength T and a 200-byte record, it starts at 800 - T.
                streamSeek = stream.Position - PdfSignature.TailLength - retrieveBytesLength;
                if (streamSeek < 0)
                {
                    break;
                }
                stream.Position = streamSeek;

                byte[] signatureBytes = new byte[retrieveBytesLength];
                stream.Read(signatureBytes, 0, signatureBytes.Length);
                PdfSignature signature = PdfSignature.FromBytes(signatureBytes);
                // An unparseable record ends the walk. Records already added stay, and
                // contentLength still counts the bytes of this one.
                if (signature == null)
                {
                    break;
                }
                Add(signature);

                // After the read, Position is the record's end. Stepping back tail plus length
                // from there lands one tail before the record start, where the previous tail sits.
                // When that would be negative, the walk stops here.
                if (stream.Position < (PdfSignature.TailLength + retrieveBytesLength))
                {
                    contentLength = contentLength - (PdfSignature.TailLength + retrieveBytesLength);
                    break;
                }
                stream.Position -= (PdfSignature.TailLength + retrieveBytesLength);
                contentLength = contentLength - (PdfSignature.TailLength + retrieveBytesLength);
            }
            // Records were collected last-first, and reversing restores the order in which they
            // were written. Records from an earlier call, now reversed at the end, are turned back.
            _signatures.Reverse();
            _signatures.Reverse(_signatures.Count - earlierCount, earlierCount);

            // A counter-signature takes the number right after the signature before it in list
            // order. For a signature numbered 3 followed by a counter-signature, the
            // counter-signature becomes 4; other signatures keep their own numbers.
            int preSignatureNumber = 0;
            foreach (PdfSignature signature in _signatures)
            {
                if (signature.IsCounterSignature)
                {
                    signature.Number = preSignatureNumber + 1;
                }
                preSignatureNumber = signature.Number;
            }

            // A parent number with no matching signature leaves Parent null. A signature that
            // already has its parent is not added to it again.
            foreach (PdfSignature signature in _signatures)
            {
                if (signature.ParentSignatureNumber > 0 && signature.Parent == null)
                {
                    signature.Parent = GetBySignatureNumber(signature.ParentSignatureNumber);
                    if (signature.Parent != null)
                    {
                        signature.Parent.AddChild(signature);
                    }
                }
            }
        }

        /// <summary>
        /// Highest-numbered signature of type ExportSignature, or null when there is none.
        /// </summary>
        public PdfSignature FindLastExportSignature()
        {
            PdfSignature exportSignature = null;
            foreach (PdfSignature signature in _signatures)
            {
                if (signature.Type == SignatureType.ExportSignature)
                {
                    if (exportSignature == null || exportSignature.Number < signature.Number)
                    {
                        exportSignature = signature;
                    }
                }
            }
            return exportSignature;
        }

        /// <summary>
        /// Reads only the records appended after the PDF content. Neither the DRAW block nor the
        /// in-document key is read here, and _signaturesDrawed stays null.
        /// </summary>
        public static PdfSignatureStack FromStream(Stream pdfStream)
        {
            int contentLength;
            return FromStream(pdfStream, out contentLength);
        }

        public static PdfSignatureStack FromStream(Stream pdfStream, out int contentLength)
        {
            PdfSignatureStack signatureStack = new PdfSignatureStack();
            signatureStack.PushStream(pdfStream, out contentLength);
            return signatureStack;
        }

        /// <summary>
        /// Goes through the overload below to get the stack and content stream, then disposes the
        /// PDFDoc. The content stream is a separate temporary file, so it stays usable.
        /// </summary>
        public static PdfSignatureStack FromStream(Stream stream, out Stream contentStream, ref string tempFileName)
        {
            PDFDoc doc = null;
            PdfSignatureStack stack = FromStream(stream, out contentStream, ref tempFileName, ref doc);
            doc.Dispose();
            return stack;
        }

        /// <summary>
        /// Collects the appended records first. It then passes contentLength, the byte count left
        /// once those records are taken off, to Utility.TempStream, opens the PDFDoc from the
        /// result, and merges in the records stored under the root key. The caller owns the
        /// returned doc and contentStream.
        /// </summary>
        public static PdfSignatureStack FromStream(Stream stream, out Stream contentStream, ref string tempFileName, ref PDFDoc doc)
        {
            int contentLength;

            PdfSignatureStack stack = FromStream(stream, out contentLength);
            // PushStream moves the position, so it is reset to the start before the stream is
            // passed on.
            stream.Position = 0;

            using (Stream fileStream = Utility.TempStream(stream, contentLength))
            {
                fileStream.Position = 0;

                doc = new PDFDoc(fileStream);
                FromPdfDoc(doc, out contentStream, stack);
            }

            return stack;
        }

        /// <summary>
        /// Reads only the records stored under the root key, into a new stack.
        /// </summary>
        public static PdfSignatureStack FromPdfDoc(PDFDoc doc, out Stream contentStream)
        {
            PdfSignatureStack stack = new PdfSignatureStack();

            FromPdfDoc(doc, out contentStream, stack);
            return stack;
        }

        /// <summary>
        /// Merges the records stored under the root key into stack, removes that key from the
        /// document, and saves the rest to a new temporary file that contentStream opens. The
        /// caller owns both the stream and that file.
        /// </summary>
        public static void FromPdfDoc(PDFDoc doc, out Stream contentStream, PdfSignatureStack stack)
        {
            var root = doc.GetRoot();
            var signatureObj = root.FindObj(SignatureObjectKey);
            if (signatureObj != null)
            {
                using (MemoryStream ms = new MemoryStream(signatureObj.GetBuffer()))
                {
                    // The draw map is loaded before this object's records are pushed, so SetDrawed
                    // finds no record yet for numbers that exist only here and only fills the map.
                    // InitSignaturesDrawedProperty copies those flags onto the signatures
                    // afterwards.
                    bool hasDrawFlag = TryParseSignatureDrawString(stack, ms);

                    int contentLength;

                    stack.PushStream(ms, out contentLength);
                    // Without a DRAW block, a signature counts as drawn only when it has both a
                    // stamp and a parent.
                    if (!hasDrawFlag)
                    {
                        foreach (PdfSignature signature in stack.Signatures)
                        {
                            stack.SetDrawed(signature.Number, signature.Stamp != null && signature.Parent != null);
                        }
                    }
                }
                // The key is removed so that the saved content copy carries no signature data;
                // WriteToFile puts it back.
                root.Erase(SignatureObjectKey);
            }

            // Runs whether or not the key was found, so after this call the map is never null.
            InitSignaturesDrawedProperty(stack);

            // Path.GetTempFileName creates an empty file, which the save then fills.
            var tempFileName = Path.GetTempFileName();
            doc.Save(tempFileName, SDFDoc.SaveOptions.e_compatibility);
            contentStream = new FileStream(tempFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
        }

        /// <summary>
        /// Reads the header written by WriteToStream: the four UTF-8 bytes of DRAW, a 4-byte length
        /// in BitConverter's platform byte order, then that many UTF-8 bytes of the map string. On
        /// a mismatch, a length of zero or less, or a short read, it puts the position back and
        /// returns false. An empty map, written with length 0, also returns false, so FromPdfDoc
        /// then falls back to the stamp-and-parent rule.
        /// </summary>
        private static bool TryParseSignatureDrawString(PdfSignatureStack stack, MemoryStream ms)
        {
            long seek = ms.Position;
            byte[] buffer = new byte[DrawMagicString.Length + 4];
            int drawStringLength;
            if (ms.Read(buffer, 0, buffer.Length) == buffer.Length && Encoding.UTF8.GetString(buffer, 0, DrawMagicString.Length) == DrawMagicString && (drawStringLength = BitConverter.ToInt32(buffer, DrawMagicString.Length)) > 0)
            {
                byte[] drawStringBytes = new byte[drawStringLength];
                if (ms.Read(drawStringBytes, 0, drawStringBytes.Length) == drawStringBytes.Length)
                {
                    stack.LoadSignaturesDrawedString(Encoding.UTF8.GetString(drawStringBytes));
                    return true;
                }
            }
            ms.Seek(seek, SeekOrigin.Begin);
            return false;
        }

        /// <summary>
        /// With no map yet, creates an empty one. Otherwise it copies each flag onto the signature
        /// with that number, skipping numbers not in the stack.
        /// </summary>
        private static void InitSignaturesDrawedProperty(PdfSignatureStack stack)
        {
            if (stack._signaturesDrawed == null)
            {
                stack._signaturesDrawed = new Dictionary<int, bool>();
            }
            else
            {
                PdfSignature signature;
                foreach (KeyValuePair<int, bool> pair in stack._signaturesDrawed)
                {
                    signature = stack.GetBySignatureNumber(pair.Key);
                    if (signature != null)
                    {
                        signature.IsDrawed = pair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes DRAW, the map length, the map string, then each record with its own length data
        /// in list order. PushStream reads the records back from the end and reverses them, so list
        /// order survives a round trip.
        /// </summary>
        private void WriteToStream(Stream pdfStream)
        {
            byte[] magicBytes = Encoding.UTF8.GetBytes(DrawMagicString);
            pdfStream.Write(magicBytes, 0, magicBytes.Length);


            byte[] drawStringBytes = Encoding.UTF8.GetBytes(FormatSignaturesDrawedString());
            byte[] drawStringLengthBytes = BitConverter.GetBytes(drawStringBytes.Length);
            pdfStream.Write(drawStringLengthBytes, 0, drawStringLengthBytes.Length);
            pdfStream.Write(drawStringBytes, 0, drawStringBytes.Length);

            byte[] bytes;
            foreach (PdfSignature signature in _signatures)
            {
                bytes = signature.ToBytesWithLength();
                pdfStream.Write(bytes, 0, bytes.Length);
            }
        }

        public byte[] ToBytes()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                WriteToStream(ms);
                // The DRAW header is always written, so even an empty stack yields eight bytes:
                // the magic and a zero length.
                return ms.Length > 0 ? ms.ToArray() : null;
            }
        }

        /// <summary>
        /// Returns the first signature in list order whose area covers the point on that page, or
        /// -1 when none does.
        /// </summary>
        public int QuerySignatureUnderPoint(int pageNumber, double x, double y)
        {
            foreach (PdfSignature signature in _signatures)
            {
                if (signature.IsUnderPoint(pageNumber, x, y))
                {
                    return signature.Number;
                }
            }
            return -1;
        }

        /// <summary>
        /// Every signature is checked against the same stream object.
        /// </summary>
        public void VerifyAllByStream(Stream s)
        {
            foreach (PdfSignature signature in _signatures)
            {
                VerifySignatureStream(signature, s);
            }
        }

        /// <summary>
        /// Both checks always run, and each result is stored as Valid or Invalid. The content check
        /// uses the stream; the self-check uses only the record.
        /// </summary>
        public static void VerifySignatureStream(PdfSignature signature, Stream s)
        {
            signature.Validation = signature.VerifyStream(s) ? SignatureValidation.Valid : SignatureValidation.Invalid;
            signature.SelfValidation = signature.VerifySelf() ? SignatureValidation.Valid : SignatureValidation.Invalid;
        }

        /// <summary>
        /// Removes by reference from the list only. The draw map entry and any parent or child
        /// links are left as they were.
        /// </summary>
        public void DeleteSignature(PdfSignature signature)
        {
            _signatures.Remove(signature);
        }

        /// <summary>
        /// Signatures without a stamp are skipped. Returns true on the first stamp that intersects
        /// the given one.
        /// </summary>
        public bool HasStampIntersectWith(PdfStamp stamp)
        {
            foreach (PdfSignature signature in _signatures)
            {
                if (signature.Stamp != null && signature.Stamp.IsIntersectWithRectangle(stamp))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies by serializing into a temporary stream and reading it back with FromStream. That
        /// reads only the records, so the copy's draw map starts out null.
        /// </summary>
        public PdfSignatureStack Clone()
        {
            using (Stream cloneStream = Utility.TempStream())
            {
                WriteToStream(cloneStream);
                return FromStream(cloneStream);
            }
        }

        /// <summary>
        /// The key is set only for the save and erased afterwards, so doc's in-memory root stays
        /// without it. FromPdfDoc reads it back.
        /// </summary>
        public void WriteToFile(PDFDoc doc, string url)
        {
            var root = doc.GetRoot();
            root.PutString(SignatureObjectKey, ToBytes());
            doc.Save(url, SDFDoc.SaveOptions.e_compatibility);
            root.Erase(SignatureObjectKey);
        }

        /// <summary>
        /// False when the map is null or has no entry for the number.
        /// </summary>
        public bool IsDrawed(int signatureNumber)
        {
            return _signaturesDrawed != null && _signaturesDrawed.ContainsKey(signatureNumber) &&
                _signaturesDrawed[signatureNumber];
        }

        /// <summary>
        /// Records the flag even when no signature has that number yet, so flags loaded before
        /// their records can still be applied later.
        /// </summary>
        public void SetDrawed(int signatureNumber, bool drawed)
        {
            if (_signaturesDrawed == null)
            {
                _signaturesDrawed = new Dictionary<int, bool>();
            }
            _signaturesDrawed[signatureNumber] = drawed;
            var signature = GetBySignatureNumber(signatureNumber);
            if (signature != null)
            {
                signature.IsDrawed = drawed;
            }
        }

        /// <summary>
        /// Writes one "number:t;" or "number:f;" per entry, for example "1:t;3:f;". A missing map
        /// writes an empty string.
        /// </summary>
        private string FormatSignaturesDrawedString()
        {
            StringBuilder sb = new StringBuilder();
            if (_signaturesDrawed == null) return sb.ToString();
            foreach (KeyValuePair<int, bool> pair in _signaturesDrawed)
            {
                sb.Append(pair.Key + ":" + (pair.Value ? "t" : "f") + ";");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses the format written by FormatSignaturesDrawedString. Rows without a colon, or with
        /// a number that is not an integer, are skipped, and a value counts as true only when it
        /// starts with t. For "1:t;3:f;", signature 1 is set drawn and signature 3 not drawn; an
        /// empty string sets nothing.
        /// </summary>
        private void LoadSignaturesDrawedString(string s)
        {
            string[] rowArray = s.Trim(';').Split(';');
            foreach (string row in rowArray)
            {
                string[] pairArray = row.Split(':');
                if (pairArray.Length < 2) continue;
                int signatureNumber;
                if (int.TryParse(pairArray[0], out signatureNumber))
                {
                    SetDrawed(signatureNumber, pairArray[1].StartsWith("t"));
                }
            }
        }
    }
}
