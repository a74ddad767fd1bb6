using System.Collections.Generic;
using System.Text;

namespace Studio.Text.Encoding.ASCII
{
    /// <summary>
    /// Holds the decoded byte arrays. The first entry holds the raw data without prefixes.
    /// </summary>
    public class SwiftDecoderResult
    {
        public SwiftDecoderResult(List<byte[]> result)
        {
            ByteResult = result;
        }


        /// <summary>
        /// Results as a array of bytes. The first element of array cintains a RAW data without nay prefixes
        /// </summary>
        public List<byte[]> ByteResult { get; private set; }


        /// <summary>
        /// Results decoded as ASCII strings, one for each element of ByteResult
        /// </summary>
        public List<string> StringResult {
            // Builds a new list on every read. Null or empty ByteResult gives an empty list, and
            // bytes above 127 decode as '?'.
            get {
                List<string> returned = new List<string>();

                if (this.ByteResult != null && this.ByteResult.Count > 0)
                    foreach (byte[] b in this.ByteResult)
                        returned.Add(System.Text.Encoding.ASCII.GetString(b));

                return returned;
            }
        }
    }
}
