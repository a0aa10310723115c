/*
 * Decodes a GIF from a URI, then reports its frame count and returns single frames by zero-based
 * index.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Resources;

namespace Connect
{
    class MultiFrameGif
    {
        private GifBitmapDecoder decoder;
        public MultiFrameGif(Uri uri)
        {
            decoder = new GifBitmapDecoder(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
        }

        public int NumFrames
        {
            get
            {
                return decoder.Frames.Count;
            }
        }

        public System.Windows.Media.ImageSource Frame(int nIndex)
        {
            // For a 3-frame GIF, an index of -1 or 3 returns null instead of throwing.
            if (nIndex < 0 || nIndex >= decoder.Frames.Count)
            {
                return null;
            }
            return decoder.Frames[nIndex];
        }
    }
}
