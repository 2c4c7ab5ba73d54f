// Stand-in replacing the collection server, for this project's tests and tries on Linux/Mono.
// Splits a multipart/form-data body. It also takes the client's image-rights bodies, which a
// standard parser refuses: "multipart/form-data, boundary=X" (comma) and parts whose disposition
// is "file".
namespace StandInServer
{
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;

    internal sealed class Part
    {
        public string Name = "";
        public string FileName;
        public byte[] Data;

        public string Text
        {
            get { return Encoding.UTF8.GetString(this.Data); }
        }
    }

    internal static class Multipart
    {
        public static List<Part> Parse(string contentType, byte[] body)
        {
            List<Part> parts = new List<Part>();
            Match match = Regex.Match(contentType ?? "", "boundary=\"?([^\";,]+)\"?", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return parts;
            }
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + match.Groups[1].Value.Trim());
            List<int> positions = new List<int>();
            int at = IndexOf(body, delimiter, 0);
            while (at >= 0)
            {
                positions.Add(at);
                at = IndexOf(body, delimiter, at + delimiter.Length);
            }
            for (int i = 0; i + 1 < positions.Count; i++)
            {
                int start = positions[i] + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-')
                {
                    break;
                }
                while (start < body.Length && (body[start] == '\r' || body[start] == '\n'))
                {
                    start++;
                }
                int end = positions[i + 1];
                if (end >= 2 && body[end - 2] == '\r' && body[end - 1] == '\n')
                {
                    end -= 2;
                }
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headerEnd < 0 || headerEnd > end)
                {
                    continue;
                }
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                Part part = new Part();
                Match name = Regex.Match(headers, "(?<![A-Za-z])name=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                if (name.Success)
                {
                    part.Name = name.Groups[1].Value;
                }
                Match fileName = Regex.Match(headers, "filename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                if (fileName.Success)
                {
                    // Only the base name is kept; the client may send a full Windows path.
                    string file = fileName.Groups[1].Value;
                    part.FileName = file.Substring(file.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
                }
                int dataStart = headerEnd + 4;
                part.Data = new byte[end - dataStart];
                System.Array.Copy(body, dataStart, part.Data, 0, part.Data.Length);
                parts.Add(part);
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
