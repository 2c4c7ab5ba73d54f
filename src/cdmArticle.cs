using System.Drawing;
using System.Drawing.Imaging;

namespace SOLRINOR
{
    /// <summary>
    /// cdmArticle class- Holds an Article's Page details.
    /// Articles span Pages but are made up of Segments. Segments are rectangles drawn on Pages.
    /// An Article consists of 1 to many Segments all within collection Pages.
    /// </summary>
    public class cdmArticle
    {
        #region struct articlePage
        /// <summary>
        /// Record segments as part of the Article
        /// </summary>
        public struct articlePage
        {
            /// <summary>
            /// Page item in collection
            /// </summary>
            public cdmItem page;
            /// <summary>
            /// Location of the Page article in pixels
            /// </summary>
            public Rectangle rect;
        }
        #endregion

        /// <summary>
        /// Number of filled entries in segments; also the index the next addSegment writes to.
        /// </summary>
        private int p_count;
        public int count
        {
            get { return p_count; }
            private set { p_count = value; }
        }

        /// <summary>
        /// Fixed 100-slot array; slots at or beyond count hold default articlePage values with a
        /// null page and an empty rectangle.
        /// </summary>
        private articlePage[] segments;

        private string p_id;
        /// <summary>
        /// Unique Article ID
        /// </summary>
        public string id
        {
            get { return p_id; }
            set { p_id = value; }
        }

        private string p_title;
        /// <summary>
        /// Article title. 
        /// If empty Article type will be used.
        /// </summary>
        public string title
        {
            // Falls back to type when no title was set, so ToString shows the type for untitled
            // Articles; p_title must not be null here, which the constructor ensures by setting it
            // to "".
            get { return (p_title.Length == 0) ? type : p_title; }
            set { p_title = value; }
        }

        private string p_type;
        /// <summary>
        /// Article categorization.
        /// </summary>
        public string type
        {
            get { return p_type; }
            set { p_type = value;  }
        }

        public cdmArticle()
	    {
            // Capacity is fixed at 100; addSegment returns 0 once it is full rather than growing
            // the array.
            segments = new articlePage[100];
            title = "";
            count = 0;
	    }
        /// <summary>
        /// Return title or blank
        /// </summary>
        /// <returns>Article's title</returns>
        public override string ToString()
        {
            return title;
        }

        /// <summary>
        /// Add segment to Article - return count or 0 if error
        /// </summary>
        /// <param name="Page">Page where segment applies</param>
        /// <param name="r">Location of segment in pixels</param>
        /// <returns>Number of Article Segments</returns>
        public int addSegment(cdmItem Page, Rectangle r)
        {
            // A full array is reported by returning 0, so callers must check the result; the
            // segment is not stored.
            if (count >= segments.Length)
            {
                return 0;
            }
            segments[count].page = Page;
            segments[count].rect = r;
            count++;
            return count;
        }

        /// <summary>
        /// Retrieve Segment at index
        /// </summary>
        /// <param name="index">Segment index to select</param>
        /// <returns>Article Page</returns>
        public articlePage getSegment(int index)
        {
            // No check against count: an index from count to 99 returns an empty default slot, and
            // 100 or more throws IndexOutOfRangeException.
            return segments[index];
        }

        /// <summary>
        /// Returns Article's Segment that holds the designated x, y location.
        /// </summary>
        /// <param name="p">Page coordinates to test against Article</param>
        /// <returns>Page coordinates</returns>
        public articlePage getSegment(Point p)
        {
            // Walks all 100 slots, not just count; unused slots have zero width and height so the
            // containment test can never match them.
            foreach (articlePage article in segments)
            {
                // Left and top edges are inclusive, right and bottom exclusive; for a rectangle at
                // X 10 with Width 5, X 10 to 14 match and X 15 does not.
                if ((p.X >= article.rect.X) &&(p.Y >= article.rect.Y)
                    && p.X < (article.rect.X + article.rect.Width) && p.Y < (article.rect.Y + article.rect.Height))
                {
                    // The first matching segment in insertion order wins when segments overlap.
                    return article;
                }
            }
            // not found
            return new articlePage()
            {
                page = null
            };
        }

        /// <summary>
        /// Always reports the location as inside the Article.
        /// </summary>
        /// <param name="p">x,y pixel location</param>
        /// <returns>true</returns>
        public bool inArticle(Point p)
        {
            return true;
        }

        /// <summary>
        /// Check to see if a pixel rectangle touches a Segment of the Article.
        /// </summary>
        /// <param name="r">Pixel rectangle to test</param>
        /// <returns>true if the rectangle touches a Segment</returns>
        public bool inArticle(Rectangle r)
        {
            for (int i = 0; i < count; i++)
            {
                articlePage article = segments[i];
                // All four edges compare inclusively, so rectangles that only share an edge count
                // as touching.
                if (r.Y + r.Height >= article.rect.Y
                        && r.X + r.Width >= article.rect.X
                        && r.Y <= article.rect.Y + article.rect.Height
                        && r.X <= article.rect.X + article.rect.Width)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
