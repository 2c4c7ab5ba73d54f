/*
 * Carries the state of one asynchronous web request between its callbacks: the request, its
 * response and response stream, a read buffer, a UTF-8 decoder and the text built up from the
 * reads. In the search term dictionary code, the request and the caller's object are stored first.
 * The response callback then stores the response and its stream, and each read callback decodes
 * the bytes read and appends them to requestData until a read returns zero. Both constructors
 * create the 4096-byte read buffer, an empty StringBuilder and an empty warnings list, so a new
 * instance starts with all three set.
 */
using System;
using System.Text;
using System.Collections;
using System.Net;

namespace SOLRINOR
{
    public class RequestState
    {
        private byte[] p_BufferRead = null;
        private byte[] p_dataBuffer = null;
        private int p_DataBufferSize;
        public StringBuilder requestData;
        /// <summary>
        /// Each instance gets its own decoder, because the decoder holds partial characters between
        /// reads and sharing it would mix the bytes of different responses.
        /// </summary>
        public Decoder StreamDecode = System.Text.Encoding.UTF8.GetDecoder();
        private WebRequest p_request = null;
        private WebResponse p_response = null;
        private System.IO.Stream p_streamResponse = null;
        private object p_obj = null;
        private object p_obj2 = null;
        private object p_Sender = null;
        /// <summary>
        /// Reads may ask for fewer bytes than this; the search term dictionary reads 1024 at a time
        /// into this buffer.
        /// </summary>
        const int BufferSize = 4096;
        private bool p_Cached = false;
        /// <summary>
        /// Created by both constructors and exposed only through a getter, so callers add to this
        /// list rather than replace it.
        /// </summary>
        private System.Collections.ArrayList p_Warnings;

        public System.Collections.ArrayList Warnings
        {
            get { return p_Warnings; }
        }

        /// <summary>
        /// Decodes the first count bytes of BufferRead as UTF-8. StreamDecode keeps the bytes of a
        /// character split between two reads until the next call.
        /// </summary>
        public string DecodeRead(int count)
        {
            char[] chars = new char[StreamDecode.GetCharCount(BufferRead, 0, count)];
            return new string(chars, 0, StreamDecode.GetChars(BufferRead, 0, count, chars, 0));
        }

        public int DataBufferSize
        {
            get { return p_DataBufferSize; }
            set { p_DataBufferSize = value; }
        }
        public byte[] BufferRead
        {
            get { return p_BufferRead; }
            set { p_BufferRead = (byte[])value; }
        }
        public byte[] DataBuffer
        {
            get { return p_dataBuffer; }
            set { p_dataBuffer = (byte[])value; }
        }

        public WebRequest Request
        {
            get { return p_request; }
            set { p_request = value; }
        }

        public WebResponse Response
        {
            get { return p_response; }
            set { p_response = value; }
        }
        public System.IO.Stream StreamResponse
        {
            get { return p_streamResponse; }
            set { p_streamResponse = value; }
        }
        public object Obj
        {
            get { return p_obj; }
            set { p_obj = value; }
        }
        public object Obj2
        {
            get { return p_obj2; }
            set { p_obj2 = value; }
        }
        public bool Cached
        {
            get { return p_Cached; }
            set { p_Cached = value; }
        }
        public object Sender
        {
            get { return p_Sender; }
            set { p_Sender = value; }
        }


        public RequestState()
        {
            BufferRead = new byte[BufferSize];
            requestData = new StringBuilder(String.Empty);
            DataBufferSize = 0;
            p_Warnings = new ArrayList();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, and also records the given sender.
        /// </summary>
        public RequestState(object s)
        {
            BufferRead = new byte[BufferSize];
            requestData = new StringBuilder(String.Empty);
            DataBufferSize = 0;
            p_Warnings = new ArrayList();
            Sender = s;
        }
    }
}
