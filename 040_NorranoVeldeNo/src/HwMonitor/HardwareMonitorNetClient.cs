/*
 * TCP client for a plain-text hardware-monitor protocol: it sends a request, expects the server to
 * echo it, sends a start command, collects text until an end marker, reports the received length
 * and waits for an acknowledgement. ReadData runs this exchange synchronously on the caller's
 * thread. ReadDataAsync drives the same steps through a BeginRead callback whose progress is kept
 * in m_procedureStatus and whose text builds up in m_stringBuffer. All messages are ASCII and end
 * with CR LF. Connect must succeed before either read, since both use the stream of the single
 * TcpClient created in the constructor.
 */
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Norrano.VeldeNo.HwMonitor
{
    class HardwareMonitorNetClient
    {
        #region constructor and destructor

        public HardwareMonitorNetClient() 
        {
            try { m_tcpClient = new TcpClient(); }
            catch (Exception) { throw; }
        }
        #endregion

        #region public methods

        public void Connect(string server)
        {
            try { Connect(server, DEFAULT_SERVER_LISTEN_PORT); }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// IPAddress.Parse accepts only a numeric address, so a host name throws FormatException;
        /// an open connection is closed before connecting again.
        /// </summary>
        public void Connect(string server, int port)
        {
            try
            {
                if (m_tcpClient.Connected)
                {
                    m_tcpClient.Close();
                    m_procedureStatus = PROCEDURE_STATE.Disscount;
                }

                m_tcpClient.Connect(new IPEndPoint(IPAddress.Parse(server), port));
                m_procedureStatus = PROCEDURE_STATE.Connect;
            }
            catch (Exception) { throw; }
        }

        public void Discount()
        {
            try { CloseConnection(); }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// On success stringBuffer gets the data without the end marker. If the echo does not
        /// match, the server closes the stream, or the reply to the length is not OK, it returns
        /// with stringBuffer unchanged.
        /// </summary>
        public void ReadData(ref string stringBuffer)
        {
            #region local variables

            Byte[] readBuffer = new Byte[MAX_BUFFER_SIZE];
            int readByteSize = 0;
            NetworkStream clientStream = m_tcpClient.GetStream();
            string responseData = string.Empty;
            // use string builder instead of string to avoid high memeory usage.
            StringBuilder recievedStringBuilder = new StringBuilder();
            string recievedString = string.Empty;
            #endregion

            try
            {
                #region Step 1: send command
                SendCommand(CMD_HW_MONITOR_ALL);
                // The echo must arrive whole in this one read and match exactly, including CR LF.
                if (clientStream.CanRead)
                {
                    readByteSize = clientStream.Read(readBuffer, 0, readBuffer.Length);
                    responseData = Encoding.ASCII.GetString(readBuffer, 0, readByteSize);
                    // if response is not we want, return.
                    if (!(responseData.Equals(CMD_HW_MONITOR_ALL))) return;
                }
                #endregion

                #region Step 2: command to start
                SendCommand(CMD_START_SENT);
                #endregion

                #region Step 3: retrieve data from stream buffer, server will send the datas util server send 'EOF'.
                if (clientStream.CanRead)
                {
                    do
                    {
                        // Poll with a zero timeout also reports readable when the peer has closed,
                        // so Read then returns 0 and the method ends instead of sleeping forever.
                        if (clientStream.DataAvailable || m_tcpClient.Client.Poll(0, SelectMode.SelectRead))
                        {
                            readByteSize = clientStream.Read(readBuffer, 0, readBuffer.Length);
                            if (readByteSize == 0) return;
                            responseData = Encoding.ASCII.GetString(readBuffer, 0, readByteSize);
                            recievedStringBuilder.Append(responseData);
                        }
                        else
                        {
                            // if no data available, sleep for a while and retrieve again.
                            Thread.Sleep(500);
                        }

                    } while (recievedStringBuilder.ToString().IndexOf(STR_EOF) == -1);
                }

                // convert StringBuilder to string
                recievedString = recievedStringBuilder.ToString().Substring(0, recievedStringBuilder.Length - STR_EOF.Length);
                #endregion

                #region Step 4: Data validation
                // send data length out
                string dataLen = recievedString.Length.ToString() + '\r' + '\n';
                // Example: received "abc[EOF]\r\n" is cut to "abc", so "3\r\n" is sent; with ASCII
                // one character is one byte.
                SendCommand(dataLen);
                if (clientStream.CanRead)
                {
                    readByteSize = clientStream.Read(readBuffer, 0, readBuffer.Length);
                    responseData = Encoding.ASCII.GetString(readBuffer, 0, readByteSize);
                    // Only an exact OK reply hands the data to the caller.
                    if (responseData.Equals(STR_ACK_OK))
                    {
                        stringBuffer = recievedString;
                    }
                }
                #endregion
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Posts the first read before sending the request, so the callback receives the echo as
        /// its first reply; the rest of the exchange happens in NetworkStreamCallBack.
        /// </summary>
        public void ReadDataAsync()
        {
            try
            {
                if (m_dataBuffer == null)
                    m_dataBuffer = new byte[MAX_BUFFER_SIZE];

                m_networkStream = m_tcpClient.GetStream();
                m_currentCmd = CMD_HW_MONITOR_ALL;
                m_procedureStatus = PROCEDURE_STATE.SendCommand;
                m_networkStream.BeginRead(m_dataBuffer, 0, MAX_BUFFER_SIZE, NetworkStreamCallBack, null);

                SendCommand(CMD_HW_MONITOR_ALL);
            }
            catch (Exception) { throw; }
        }

        public void ReadDataAsync(SENSOR_TYPE sensorType)
        {
        }

        public bool IsDataReady()
        {
            bool bReady = false;

            return bReady;
        }

        #endregion

        #region properties

        public PROCEDURE_STATE Status
        {
            get { return m_procedureStatus; }
        }

        #endregion

        #region private methods


        /// <summary>
        /// Handles each completed read according to m_procedureStatus. SendCommand checks the echo
        /// and sends the start command, DataReceived appends text until the end marker and then
        /// sends the length, and DataValidation closes the connection after the acknowledgement. A
        /// zero-byte read means the server closed, so the connection is closed too.
        /// </summary>
        private void NetworkStreamCallBack(IAsyncResult ar)
        {
            int readByteCount = 0;
            
            try
            {
                readByteCount = m_tcpClient.GetStream().EndRead(ar);
                if (readByteCount == 0) { CloseConnection(); return; }

                string recString = Encoding.ASCII.GetString(m_dataBuffer, 0, readByteCount);

                switch (m_procedureStatus)
                {
                    case PROCEDURE_STATE.SendCommand:
                        // if server response not we want, losed connection.
                        if (recString != m_currentCmd) { CloseConnection(); break; }

                        SendCommand(CMD_START_SENT);
                        m_procedureStatus = PROCEDURE_STATE.DataReceived;
                        m_tcpClient.GetStream().BeginRead(m_dataBuffer, 0, m_dataBuffer.Length, NetworkStreamCallBack, null);

                        break;
                    case PROCEDURE_STATE.DataReceived:
                        m_stringBuffer += recString;
                        // The marker is searched in the whole accumulated text, so it is found
                        // even when split across two reads.
                        if (m_stringBuffer.IndexOf(STR_EOF) != -1)
                        {
                            // data recevied over, send length of datas, cut 'EOF' first.
                            string cutString = m_stringBuffer.Substring(0, m_stringBuffer.Length-STR_EOF.Length);

                            m_stringBuffer = cutString;
                            string dataLen = m_stringBuffer.Length.ToString() + '\r' + '\n';
                            SendCommand(dataLen);
                            m_procedureStatus = PROCEDURE_STATE.DataValidation;
                        }
                        
                        // The read is posted again even after the marker, so the acknowledgement
                        // arrives in DataValidation state.
                        m_tcpClient.GetStream().BeginRead(m_dataBuffer, 0, m_dataBuffer.Length, NetworkStreamCallBack, null);

                        break;
                    case PROCEDURE_STATE.DataValidation:
                        // An ERROR reply discards the collected text and any other reply keeps it;
                        // the connection is closed either way and no read is posted.
                        if (recString.Equals(STR_ACK_ERROR)) 
                            m_stringBuffer = string.Empty;

                        CloseConnection();
                        break;

                    case PROCEDURE_STATE.Disscount:
                        break;

                    case PROCEDURE_STATE.Connect:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Closing the TcpClient also releases its stream and socket; the status becomes Disscount.
        /// </summary>
        private void CloseConnection()
        {
            m_tcpClient.Close();
            m_procedureStatus = PROCEDURE_STATE.Disscount;
        }

        /// <summary>
        /// Sends the ASCII bytes of the text as given; callers include the CR LF terminator
        /// themselves.
        /// </summary>
        private void SendCommand(string commandName)
        {
            try
            {
                Byte[] sendBytes = Encoding.ASCII.GetBytes(commandName);
                m_tcpClient.Client.Send(sendBytes);
            }
            catch (Exception) { throw; }
        }
        #endregion

        #region private constant values

        /// <summary>
        /// Size of each read; longer replies arrive over several reads, which ReadData and the
        /// callback join together.
        /// </summary>
        private const int MAX_BUFFER_SIZE = 1024;

        private const int DEFAULT_SERVER_LISTEN_PORT = 31001;
        private const string CMD_HW_MONITOR_ALL = "gethwmall\r\n";
        private const string CMD_HW_MONITOR_FAN = "gethwmfan\r\n";
        private const string CMD_HW_MONITOR_TEMPERATURE = "gethwmtemp\r\n";
        private const string CMD_HW_MONITOR_VOLTAGE = "gethwmvolt\r\n";
        private const string CMD_START_SENT = "startsend\r\n";
        /// <summary>
        /// End marker the server appends to the data; the client strips it from the end of the
        /// collected text before counting its length.
        /// </summary>
        private const string STR_EOF = "[EOF]\r\n";
        private const string STR_ACK_OK = "OK\r\n";
        private const string STR_ACK_ERROR = "ERROR\r\n";
        #endregion

        #region private object and marge variables

        private TcpClient m_tcpClient;
        private NetworkStream m_networkStream;
        private PROCEDURE_STATE m_procedureStatus;
        private byte[] m_dataBuffer;
        private string m_currentCmd = string.Empty;
        private string m_stringBuffer = string.Empty;

        #endregion
    }
}
