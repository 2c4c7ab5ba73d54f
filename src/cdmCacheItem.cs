/*
 * Pairs an arbitrary object with a file name; the object can be replaced after construction
 * through obj, while the file name is fixed by the constructor.
 */
using System;

namespace SOLRINOR
{
    public class cdmCacheItem
    {
        private Object p_obj;
        private string p_filename;

        public Object obj
        {
            get { return p_obj; }
            set { p_obj = value; }
        }

        public string filename
        {
            get { return p_filename; }
        }

        public cdmCacheItem(Object objParam, string filenameParam)
        {
            obj = objParam;
            p_filename = filenameParam;
        }
    }
}
