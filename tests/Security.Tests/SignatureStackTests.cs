/*
 * Exercises PdfSignatureStack in four ways: reading seal records appended after PDF bytes, writing
 * a stack into a PDF through pdftron and reading it back, adopting parentless seals under an
 * export signature, and locating stamps by point or rectangle. It also checks how
 * Stamp.SetStampRectangles splits cross stamps over pages and how cross settings write through.
 * Tests that need real signatures create a Sealer, so each test gets its own key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using pdftron.PDF;
using SynoVel;
using SynoVel.Helper;
using SynoVel.Providers;
using Xunit;

namespace Security.Tests
{
    public class SignatureStackTests
    {
        /// <summary>
        /// Lays out what FromStream parses here: the document bytes first, then each seal's
        /// length-prefixed bytes in the order given.
        /// </summary>
        private static MemoryStream Append(byte[] content, params PdfSignature[] seals)
        {
            var stream = new MemoryStream();
            stream.Write(content, 0, content.Length);
            foreach (var seal in seals)
            {
                var bytes = seal.ToBytesWithLength();
                stream.Write(bytes, 0, bytes.Length);
            }
            return stream;
        }

        [Fact]
        public void RecordsAppendedToAStreamComeBackInOrder()
        {
            using (var sealer = new Sealer())
            {
                var document = Sealer.Pdf();
                var first = sealer.Seal(1, document, Sealer.Single());
                // Passed number 0 and no stamp. The test expects this record to come back as
                // number 2, flagged as a counter signature.
                var counter = sealer.Seal(0, document, null);
                // Number 5 on page 2, with first as its parent. The read stack links it back to
                // signature 1.
                var child = sealer.Seal(5, document, Sealer.Single(2), first);

                // contentLength is where the PDF ends and the records begin, so it equals the
                // original document length.
                var stack = PdfSignatureStack.FromStream(Append(document, first, counter, child), out int contentLength);
                Assert.Equal(document.Length, contentLength);
                Assert.Equal(new[] { 1, 2, 5 }, stack.Signatures.Select(s => s.Number));
                Assert.True(stack.GetBySignatureNumber(2).IsCounterSignature);
                Assert.Same(stack.GetBySignatureNumber(1), stack.GetBySignatureNumber(5).Parent);
                // Signature 1 has child 5, and the test expects it to be reported as not
                // deletable.
                Assert.False(stack.GetBySignatureNumber(1).CanDelete());
                // One past the highest number, 5, not past the count of 3.
                Assert.Equal(6, stack.NextSignatureNumber());
                Assert.Equal(new[] { 1, 2, 5 }, stack.Clone().Signatures.Select(s => s.Number));

                // Plain PDF bytes give an empty stack, and the whole length counts as content.
                Assert.Empty(PdfSignatureStack.FromStream(new MemoryStream(document), out contentLength).Signatures);
                Assert.Equal(document.Length, contentLength);
            }
        }

        [Fact]
        public void StackWrittenIntoAPdfComesBackWithFlagsAndCleanContent()
        {
            using (var sealer = new Sealer())
            {
                var path = Path.GetTempFileName();
                string tempFileName = null;
                PDFDoc doc = null;
                try
                {
                    // This overload opens the PDF into doc and returns sealedContent, the bytes
                    // the signatures are hashed over. Both are disposed by the using below, and
                    // tempFileName is passed on to the second read.
                    var stack = PdfSignatureStack.FromStream(new MemoryStream(Sealer.Pdf()), out Stream sealedContent, ref tempFileName, ref doc);
                    using (doc)
                    using (sealedContent)
                    {
                        var hash = PdfSignature.ComputeHash(sealedContent);
                        // Both seals cover the same content hash and become numbers 1 and 2, on
                        // pages 1 and 2.
                        stack.VerifyHashPush(sealer.Certificate, hash, Sealer.Single(), sealer.UserInfo, Sealer.Local());
                        stack.VerifyHashPush(sealer.Certificate, hash, Sealer.Single(2), sealer.UserInfo, Sealer.Local());
                        // Opposite drawn flags show that the round trip stores the flag per
                        // signature.
                        stack.SetDrawed(1, true);
                        stack.SetDrawed(2, false);
                        // Written while doc is still open, since the using closes it right after.
                        stack.WriteToFile(doc, path);
                    }
                    // The magic string in the saved file shows the records were embedded in it.
                    Assert.Contains(PdfSignature.MagicString, Encoding.ASCII.GetString(File.ReadAllBytes(path)));

                    using (var file = File.OpenRead(path))
                    {
                        // This read must hand back content with the records stripped: no magic
                        // string, and still a readable two-page PDF.
                        stack = PdfSignatureStack.FromStream(file, out Stream content, ref tempFileName);
                        using (content)
                        {
                            Assert.Equal(new[] { 1, 2 }, stack.Signatures.Select(s => s.Number));
                            Assert.True(stack.IsDrawed(1) && stack.GetBySignatureNumber(1).IsDrawed);
                            Assert.False(stack.IsDrawed(2));
                            var bytes = new byte[content.Length];
                            content.Read(bytes, 0, bytes.Length);
                            Assert.DoesNotContain(PdfSignature.MagicString, Encoding.ASCII.GetString(bytes));
                            Assert.Equal(2, PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(bytes)).PageCount);

                            // The stripped content hashes to what was signed before writing, so
                            // both seals are Valid.
                            stack.VerifyAllByStream(content);
                            Assert.All(stack.Signatures, s => Assert.Equal(SignatureValidation.Valid, s.Validation));
                            // Flipping one bit in the middle changes the shared content hash, so
                            // every seal becomes Invalid.
                            bytes[bytes.Length / 2] ^= 1;
                            stack.VerifyAllByStream(new MemoryStream(bytes));
                            Assert.All(stack.Signatures, s => Assert.Equal(SignatureValidation.Invalid, s.Validation));
                        }
                    }
                }
                finally
                {
                    File.Delete(path);
                }
            }
        }

        [Fact]
        public void ParentAdoptsParentlessSealsAndAllVerify()
        {
            using (var sealer = new Sealer())
            {
                var document = Sealer.Pdf();
                var hash = PdfSignature.ComputeHash(document);
                var stack = new PdfSignatureStack();
                stack.VerifyHashPush(sealer.Certificate, hash, Sealer.Single(), sealer.UserInfo, Sealer.Local());
                stack.VerifyHashPush(sealer.Certificate, hash, Sealer.Single(2), sealer.UserInfo, Sealer.Local());
                // The parent takes the next number, 3, is an export signature, and adopts both
                // seals that had no parent.
                Assert.True(stack.VerifyHashPushParent(sealer.Certificate, hash, sealer.UserInfo, Sealer.Local()));

                var parent = stack.LastSignature;
                Assert.Equal(3, parent.Number);
                Assert.Equal(SignatureType.ExportSignature, parent.Type);
                Assert.Equal(2, parent.Children.Count);
                Assert.All(parent.Children, child => Assert.Equal(3, child.ParentSignatureNumber));
                Assert.Same(parent, stack.FindLastExportSignature());

                stack.VerifyAllByStream(new MemoryStream(document));
                Assert.All(stack.Signatures, s => Assert.True(s.IsValid));
                var changed = (byte[])document.Clone();
                // Changing one byte invalidates the children and the adopting parent alike, since
                // all cover the same document.
                changed[10] ^= 1;
                stack.VerifyAllByStream(new MemoryStream(changed));
                Assert.All(stack.Signatures, s => Assert.Equal(SignatureValidation.Invalid, s.Validation));
            }
        }

        /// <summary>
        /// Two 40 by 80 parts side by side at x 500 and 540, together spanning 500 to 580 and 300
        /// to 380. The tests expect them on pages 1 and 2, each carrying the 2 by 2 bitmap.
        /// </summary>
        private static PdfStamp Cross()
        {
            var stamp = new PdfStamp { Type = StampType.Cross, PageNumber = 1 };
            var bitmap = new Bitmap(2, 2);
            new Stamp(stamp).SetStampRectangles(new[]
            {
                new CrossSignaturePart { Left = 500, Bottom = 300, Width = 40, Height = 80, BitmapToDraw = bitmap },
                new CrossSignaturePart { Left = 540, Bottom = 300, Width = 40, Height = 80, BitmapToDraw = bitmap },
            });
            return stamp;
        }

        [Fact]
        public void PointsAndRectanglesFindTheStamps()
        {
            var stack = new PdfSignatureStack();
            stack.Add(new PdfSignature { Stamp = Sealer.Single() });
            stack.Add(new PdfSignature { Stamp = new PdfStamp { Type = StampType.Multi, PageList = new List<int> { 2, 3 }, Left = 10, Bottom = 10, Width = 20, Height = 20 } });
            stack.Add(new PdfSignature { Stamp = Cross() });

            // Add numbers the seals 1 to 3 in order, as these results show. (120, 120) lies inside
            // the single stamp's 100..150 by 100..140 box on page 1 only, and -1 means nothing is
            // under the point.
            Assert.Equal(1, stack.QuerySignatureUnderPoint(1, 120, 120));
            Assert.Equal(-1, stack.QuerySignatureUnderPoint(2, 120, 120));
            // The multi stamp repeats its 10..30 box on pages 2 and 3 only, so page 1 misses.
            Assert.Equal(2, stack.QuerySignatureUnderPoint(3, 15, 15));
            Assert.Equal(-1, stack.QuerySignatureUnderPoint(1, 15, 15));
            // (550, 350) falls in the second cross part, 540..580 by 300..380, which is on page 2
            // and not on page 3.
            Assert.Equal(3, stack.QuerySignatureUnderPoint(2, 550, 350));
            Assert.Equal(-1, stack.QuerySignatureUnderPoint(3, 550, 350));

            // The box 25..35 on page 3 overlaps the multi stamp's 10..30 box.
            Assert.True(stack.HasStampIntersectWith(new PdfStamp { Type = StampType.Single, PageNumber = 3, Left = 25, Bottom = 25, Width = 10, Height = 10 }));
            // The box 530..560 by 290..320 on page 2 overlaps the cross part there.
            Assert.True(stack.HasStampIntersectWith(new PdfStamp { Type = StampType.Single, PageNumber = 2, Left = 530, Bottom = 290, Width = 30, Height = 30 }));
            // On page 1, the box 30..40 is clear of the single stamp at 100, and the multi stamp
            // is not on that page.
            Assert.False(stack.HasStampIntersectWith(new PdfStamp { Type = StampType.Single, PageNumber = 1, Left = 30, Bottom = 30, Width = 10, Height = 10 }));
        }

        [Fact]
        public void CrossStampPartsMustTouchWithoutOverlapping()
        {
            // One cross part goes to each listed page, 4 and 6.
            var stamp = new Stamp(new PdfStamp { Type = StampType.Cross, PageList = new List<int> { 4, 6 } });
            Func<double, CrossSignaturePart> part = left => new CrossSignaturePart { Left = left, Bottom = 0, Width = 10, Height = 10 };
            // Null, a single part, overlapping parts (0 and 5, each 10 wide) and parts with a gap
            // (0 and 11) all throw. Only parts whose edges meet exactly, as 0..10 and 10..20, are
            // accepted below.
            Assert.Throws<ArgumentException>(() => stamp.SetStampRectangles(null));
            Assert.Throws<ArgumentException>(() => stamp.SetStampRectangles(new[] { part(0) }));
            Assert.Throws<ArgumentException>(() => stamp.SetStampRectangles(new[] { part(0), part(5) }));
            Assert.Throws<ArgumentException>(() => stamp.SetStampRectangles(new[] { part(0), part(11) }));

            stamp.SetStampRectangles(new[] { part(0), part(10) });
            // Parts map to listed pages in order: the first to 4, the second to 6. Page 5 in
            // between gets no rectangle.
            Assert.Equal(10, stamp.PdfStamp.GetStampRectangleByPageNumber(6).Left);
            Assert.Equal(0, stamp.PdfStamp.GetStampRectangleByPageNumber(4).Left);
            Assert.Null(stamp.PdfStamp.GetStampRectangleByPageNumber(5));
            Assert.Null(Cross().GetStampRectangleByPageNumber(3));
            // Each cross part keeps its bitmap, so the image of the page 2 rectangle decodes back
            // to the 2-pixel width.
            Assert.Equal(2, Cross().GetStampRectangleByPageNumber(2).StampImage.ToBitmap().Width);
        }

        [Fact]
        public void CrossConfigureWritesThroughAndImagesDecode()
        {
            var stamp = new PdfStamp { CrossConfig = new CrossStampConfig() };
            // The values set through CrossConfigure are read back from stamp.CrossConfig, showing
            // it writes into the PdfStamp's own config object.
            var configure = new Stamp(stamp).CrossConfigure;
            configure.Mode = ImageCutMode.RightFirst;
            configure.XPercent = 0.5;
            configure.YPercent = 0.25;
            configure.FirstPercent = 0.75;
            Assert.Equal(new[] { 0.5, 0.25, 0.75 }, new[] { stamp.CrossConfig.XPercent, stamp.CrossConfig.YPercent, stamp.CrossConfig.FirstPercent });
            Assert.Equal(ImageCutMode.RightFirst, stamp.CrossConfig.Mode);

            var image = new StampImage(UkeyTests.Png());
            // UkeyTests.Png is 4 by 3 pixels; both decoders must give that size.
            Assert.Equal(new Size(4, 3), image.ToBitmap().Size);
            Assert.Equal(new Size(4, 3), image.ToImage().Size);
        }
    }
}
