// Replacement for BestHTTP's HTTPResponse: status and the whole body of a finished request.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse : INetworkResponse
    {
        private string _dataAsText;

        public HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public int StatusCode { get; private set; }

        public byte[] Data { get; private set; }

        /// <summary>
        /// Only 2xx codes count as success in this stub; BestHTTP's IsSuccess also accepts 304 Not
        /// Modified.
        /// </summary>
        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public string DataAsText
        {
            get
            {
                if (_dataAsText == null && Data != null)
                    _dataAsText = Encoding.UTF8.GetString(Data);
                return _dataAsText;
            }
        }
    }
}
