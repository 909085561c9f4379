using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SynoVel.Providers;

namespace SynoVel
{
    /// <summary>
    /// The stamp of a seal record: where its image is drawn. A single stamp is on PageNumber, a
    /// multi stamp on each page of PageList, a cross stamp is cut into Parts, one per page, each with
    /// its own page and rectangle.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class PdfStamp
    {
        public StampType Type { get; set; }
        public int PageNumber { get; set; }
        public List<int> PageList { get; set; }
        public double Left { get; set; }
        public double Bottom { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public StampImage StampImage { get; set; }
        public SignatureTransparentMode TransparentMode { get; set; }
        public CrossStampConfig CrossConfig { get; set; }
        public List<PdfStamp> Parts { get; set; }

        /// <summary>
        /// The rectangle drawn on the page, or null when the stamp is not on it.
        /// </summary>
        public PdfStamp GetStampRectangleByPageNumber(int pageNumber)
        {
            switch (Type)
            {
                case StampType.Single:
                    return PageNumber == pageNumber ? this : null;
                case StampType.Multi:
                    return PageList != null && PageList.Contains(pageNumber) ? this : null;
                default:
                    return Parts == null ? null : Parts.FirstOrDefault(part => part.PageNumber == pageNumber);
            }
        }

        /// <summary>
        /// True when on some page the rectangles of both stamps overlap.
        /// </summary>
        public bool IsIntersectWithRectangle(PdfStamp other)
        {
            foreach (int page in Pages())
            {
                PdfStamp mine = GetStampRectangleByPageNumber(page);
                PdfStamp theirs = other.GetStampRectangleByPageNumber(page);
                if (mine != null && theirs != null && mine.Overlaps(theirs))
                {
                    return true;
                }
            }
            return false;
        }

        public IStamp ToComObject()
        {
            return new Stamp(this);
        }

        private IEnumerable<int> Pages()
        {
            switch (Type)
            {
                case StampType.Single:
                    return new[] { PageNumber };
                case StampType.Multi:
                    return PageList ?? Enumerable.Empty<int>();
                default:
                    return Parts == null ? Enumerable.Empty<int>() : Parts.Select(part => part.PageNumber);
            }
        }

        internal bool Overlaps(PdfStamp other)
        {
            return Left < other.Left + other.Width && other.Left < Left + Width
                && Bottom < other.Bottom + other.Height && other.Bottom < Bottom + Height;
        }

        /// <summary>
        /// Shares an edge or a corner without overlapping.
        /// </summary>
        internal bool Touches(PdfStamp other)
        {
            return !Overlaps(other)
                && Left <= other.Left + other.Width && other.Left <= Left + Width
                && Bottom <= other.Bottom + other.Height && other.Bottom <= Bottom + Height;
        }
    }
}
