/*
 * Runs as a Windows service that registers this machine with a central server over TCP and then
 * carries out the commands the server pushes to it. OnStart calls init, which builds the working
 * paths from the service's registry ImagePath and loads server address, port, connection string
 * and SignId from Config.dll, then calls RegisterWithServer. If no SignId is stored,
 * RegisterWithServer first gets one on a short-lived connection. It then opens the long-lived
 * connection, announces the client and starts a background thread running ReceiveFromServer.
 * Messages in both directions are '|' separated fields whose first field is the integer command
 * value, and incoming frames carry a 4-byte length prefix read by ReceiveVarData.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.IO;

namespace calderoDistributed
{
    public class calderoClient : ServiceBase
    {
        /// <summary>
        /// Stream of the long-lived connection; it is shared between the receive thread and Quit,
        /// which writes the stop message on it.
        /// </summary>
        private NetworkStream networkStream;
        private StreamReader streamReader;
        private TcpClient clientTcp;
        private Thread receiveThread;
        /// <summary>
        /// True only after the long-lived connection is open. Quit sends SetClientStop only while
        /// it is true.
        /// </summary>
        private bool connected = false;
        /// <summary>
        /// Controls the ReceiveFromServer loop; the loop clears it itself on shutdown, on a closed
        /// connection or on any error.
        /// </summary>
        private bool keepalive = true;
        /// <summary>
        /// Passed by reference to ExecuteCommand and cleared after it returns normally.
        /// </summary>
        private bool isProcessing = false;
        private string gAspConnectionString = "";
        private string gServerName;
        private string gServerIp;
        private string gServerPort;
        private string appPath = "";
        private string defaultInstallPath = "";
        private string sourcePath = "";
        private string upgradePath = "";
        /// <summary>
        /// Empty means this client has not yet been given an id by the server, which makes
        /// RegisterWithServer request one.
        /// </summary>
        private string gSignId = string.Empty;
        private string ipList = string.Empty;//channel to get the ip list

        private Loger log;
        private System.ComponentModel.IContainer components = null;
        #region common

        private void init()
        {
            gServerName = Dns.GetHostName();
            // The quotes around ImagePath are removed before the path is resolved. With the
            // executable at C:\Svc\Bin\calderoClient.exe, the first ".." drops the file name and
            // the next two climb to C:\, giving C:\AspApp\Tools. The Unit, WebData and Patch paths
            // below are resolved from this path the same way.
            appPath = Path.GetFullPath(ClientBase.GetServiceKey("calderoClient", "ImagePath").Replace("\"", string.Empty) + ".\\..\\..\\..\\AspApp\\Tools");
            defaultInstallPath = Path.GetFullPath(appPath + ".\\..\\..\\Unit");
            sourcePath = Path.GetFullPath(appPath + ".\\..\\..\\WebData\\WebAppData");
            upgradePath = Path.GetFullPath(appPath + ".\\..\\..\\Patch");
            // The logger is created before any other step can fail, because every later step,
            // including OnStop, writes to it.
            log = new Loger(appPath);
            log.WriteLog(DateTime.Now, "Starting");

            log.WriteLog(DateTime.Now, "Reading config.dll");
            /*begin to read property from config file config.dll*/
            String strPath = appPath + "\\Config.dll";
            // Each value is read into a 255-character buffer with an empty default, so a missing
            // key leaves the field empty. An empty SignId in particular makes RegisterWithServer
            // ask the server for one.
            StringBuilder objServerIp = new StringBuilder(255);
            ClientBase.ReadInfo("Server", "ServerIp", "", objServerIp, 255, strPath);
            gServerIp = objServerIp.ToString();
            StringBuilder objServerPort = new StringBuilder(255);
            ClientBase.ReadInfo("Server", "ServerPort", "", objServerPort, 255, strPath);
            gServerPort = objServerPort.ToString();
            StringBuilder objConnectionString = new StringBuilder(255);
            ClientBase.ReadInfo("Server", "ConnectionString", "", objConnectionString, 255, strPath);
            gAspConnectionString = objConnectionString.ToString();
            StringBuilder objSignId = new StringBuilder(255);
            ClientBase.ReadInfo("InstallProperty", "SignId", "", objSignId, 255, strPath);
            gSignId = objSignId.ToString();
            /*end to read*/
            /*begin to write property into config file config.dll*/
            log.WriteLog(DateTime.Now, "Updating config.dll");
            String strSection = "InstallProperty";
            String strKey = "ServerType";
            String strKeyValue = "0";//0 is the web site
            // Written on every start, so a changed ServerType value is reset each time the service
            // starts.
            ClientBase.WriteInfo(strSection, strKey, strKeyValue, strPath);
        }
        #endregion

        #region Client related
        /// <summary>
        /// 停止客户端，并关闭当前所有与服务器端的连接
        /// </summary>
        private void Quit()
        {
            if (connected)
            {
                // The stop message has fields command|SignId|(empty)|ipList. A failed write is
                // ignored so that the socket is still closed below.
                string strOut = Convert.ToInt32(DistributeCommand.SocketCommand.SetClientStop) + "|" + this.gSignId + "||" + ipList;
                CommonDAL dal = new CommonDAL();
                byte[] bufferOut = dal.convertToBytes(strOut);
                try
                {
                    networkStream.Write(bufferOut, 0, bufferOut.Length);
                }
                catch
                {

                }
            }

            // Cleared before closing, so if Quit runs a second time it only repeats the log lines
            // and skips the stop message.
            connected = false;
            if (clientTcp != null)
            {
                clientTcp.Close();
                clientTcp = null;
            }
            if (log != null)
            {
                log.WriteLog(DateTime.Now, "Service Stopped");
                log.WriteLog("*************************************************************************");
            }
        }
        /// <summary>
        /// 客户端注册到服务器端以监听控制指令
        /// </summary>
        private void RegisterWithServer()
        {
            CommonDAL dal = new CommonDAL();
            // Collected once here and reused in the GetSignId, SetClientStart and SetClientStop
            // messages.
            ipList = dal.GetIpList();//get the ip list
            if (this.gSignId == string.Empty)/*if not get the signid then get it from server*/
            {
                TcpClient signKeyTcp = new TcpClient();
                NetworkStream signKeyStream;
                try
                {
                    // Uses a separate connection that is closed after the id is stored; the
                    // long-lived connection is opened afterwards.
                    signKeyTcp = new TcpClient(gServerIp, int.Parse(gServerPort));
                    signKeyStream = signKeyTcp.GetStream();
                }
                catch { log.WriteLog(DateTime.Now, "can't connect to the server"); return; }
                log.WriteLog(DateTime.Now, "Get SignId");
                // The request carries the host name where later messages carry the SignId, for
                // example "<GetSignId>|myhost||<ipList>".
                string getKeyString = Convert.ToInt32(DistributeCommand.SocketCommand.GetSignId) + "|" + gServerName + "||" + ipList;
                byte[] keyBufferOut = dal.convertToBytes(getKeyString);
                signKeyStream.Write(keyBufferOut, 0, keyBufferOut.Length);
                try
                {
                    // If the connection closes before a reply arrives, GetSignId throws and
                    // gSignId stays empty. That empty value is still written to Config.dll, and
                    // the block below is then skipped.
                    this.gSignId = GetSignId(signKeyStream);
                }
                catch (Exception)
                {
                    log.WriteLog(DateTime.Now, "Can't get the SignId");
                }
                String strPath = appPath + "\\Config.dll";
                String strSection = "InstallProperty";
                String strKey = "SignId";
                ClientBase.WriteInfo(strSection, strKey, this.gSignId, strPath);
                signKeyTcp.Close();
            }
            if (gSignId != string.Empty)
            {
                try
                {
                    log.WriteLog(DateTime.Now, "Connecting to server");
                    clientTcp = new TcpClient(gServerIp, int.Parse(gServerPort));
                    networkStream = clientTcp.GetStream();
                    streamReader = new StreamReader(networkStream);
                    connected = true;
                    log.WriteLog(DateTime.Now, "connected to server");
                }
                catch (Exception ex)
                {

                    log.WriteLog(DateTime.Now, "Exception occured. Can't connect to server. Details:" + ex.Message);
                    // Stopping the service from within OnStart leads to OnStop and Quit. Quit
                    // skips the stop message because connected is still false.
                    this.Stop();
                    return;
                }
                log.WriteLog(DateTime.Now, "Register with server, clientId=" + gSignId);
                // Free space is measured for the default install path, using the first address the
                // host name resolves to. It is sent as the last field of SetClientStart, giving
                // command|SignId|installPath|ipList|spare.
                double spare = dal.GetAvailableSpace(Dns.GetHostEntry(Dns.GetHostName()).AddressList[0].ToString(), defaultInstallPath);
                string szSpare = spare.ToString();
                string strOut = Convert.ToInt32(DistributeCommand.SocketCommand.SetClientStart) + "|" + gSignId + "|" + this.defaultInstallPath + "|" + ipList + "|" + szSpare;
                byte[] bufferOut = dal.convertToBytes(strOut);
                networkStream.Write(bufferOut, 0, bufferOut.Length);

                if (connected)
                {
                    keepalive = true;
                    // The receive thread is started only after the start message has been written,
                    // so the server knows the client before any command arrives.
                    receiveThread = new Thread(new ThreadStart(ReceiveFromServer));
                    receiveThread.Start();

                }
            }
        }
        /// <summary>
        /// Reads one frame: a 4-byte length in BitConverter's machine byte order, then the body in
        /// chunks of at most 8192 bytes. A 20000-byte body, for example, is read as 8192, 8192 and
        /// 3616 bytes. When the first read returns 0, received is set to 0 and null is returned, so
        /// callers must check received rather than the array. If the stream ends partway through
        /// the body, the bytes read so far are returned.
        /// </summary>
        private byte[] ReceiveVarData(NetworkStream s, ref int received)
        {
            int total = 0;
            int size;
            byte[] datasize = new byte[4];

            size = s.Read(datasize, 0, 4);
            received = size;

            if (size != 0)
            {
                int dataSizeData = BitConverter.ToInt32(datasize, 0);
                if (dataSizeData < 0)
                    throw new InvalidDataException("Invalid data size: " + dataSizeData);
                int dataleft = dataSizeData;
                using (MemoryStream databuffer = new MemoryStream())
                {
                    byte[] chunk = new byte[8192];
                    while (total < dataSizeData)
                    {
                        size = s.Read(chunk, 0, Math.Min(chunk.Length, dataleft));
                        if (size == 0)//whether dataSize is not larger than buffer size
                            break;
                        databuffer.Write(chunk, 0, size);
                        total += size;
                        dataleft -= size;
                    }
                    return databuffer.ToArray();
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Keeps reading frames and skips every command except GetSignId. Its second field is
        /// returned as the id. A closed connection ends the wait with an IOException, which
        /// RegisterWithServer catches.
        /// </summary>
        private string GetSignId(NetworkStream ns)
        {
            bool flag = true;
            string signId = string.Empty;
            while (flag)
            {
                int received = 0;

                byte[] inStreamBuffer = ReceiveVarData(ns, ref received);
                if (received != 0)
                {
                    CommonDAL dal = new CommonDAL();
                    String readData = dal.convertToString(inStreamBuffer, inStreamBuffer.Length);
                    string[] parameters = readData.Split('|');
                    DistributeCommand.SocketCommand command = (DistributeCommand.SocketCommand)int.Parse(parameters[0]);
                    switch (command)
                    {
                        case DistributeCommand.SocketCommand.GetSignId:
                            log.WriteLog(DateTime.Now, "返回子站身份ID");
                            signId = parameters[1].ToString();
                            flag = false;
                            break;
                        default:
                            break;
                    }
                }
                else
                    throw new IOException("Connection closed before SignId was received");
            }
            return signId;
        }
        /// <summary>
        /// 接收服务器端返回的消息
        /// 接收消息后进行数据库或文件的更新操作
        /// </summary>
        private void ReceiveFromServer()
        {
            // Runs on the receive thread until keepalive is cleared. Each pass reads and handles
            // one frame, so commands are handled one at a time, in the order they arrive.
            while (keepalive)
            {
                try
                {
                    // Receive network data
                    int received = 0;
                    byte[] inStreamBuffer = ReceiveVarData(networkStream, ref received);
                    if (received != 0)
                    {
                        CommonDAL dal = new CommonDAL();
                        String readData = dal.convertToString(inStreamBuffer, inStreamBuffer.Length);
                        string[] parameters = readData.Split('|');
                        log.WriteLog(DateTime.Now, parameters[0].ToString());

                        DistributeCommand.SocketCommand command = (DistributeCommand.SocketCommand)int.Parse(parameters[0]);
                        switch (command)
                        {
                            case DistributeCommand.SocketCommand.DataOperateReq:
                                log.WriteLog(DateTime.Now, "Command: Read operatelist");
                                // The connection string from the command is saved in memory and in
                                // Config.dll before the operation list is run, so later restarts
                                // use it.
                                this.gAspConnectionString = parameters[1].ToString();
                                #region update connection string to config file
                                /*update connection string to config and exceute command*/
                                string strPath = appPath + "\\Config.dll";
                                string strSection = "Server";
                                string strKey = "ConnectionString";
                                string strKeyValue = this.gAspConnectionString;
                                ClientBase.WriteInfo(strSection, strKey, strKeyValue, strPath);
                                #endregion
                                log.WriteLog(DateTime.Now, "updating config");
                                try
                                {
                                    // An exception here is only logged and the loop keeps running.
                                    // In that case isProcessing is not reset by the following
                                    // line.
                                    dal.ExecuteCommand(gAspConnectionString, sourcePath, gSignId, ref isProcessing);
                                    isProcessing = false;
                                }
                                catch (Exception ex)
                                {
                                    log.WriteLog(DateTime.Now, "Exception occured while executing command. Details: " + ex.Message);
                                }
                                break;
                            case DistributeCommand.SocketCommand.SetDBconnect:
                                log.WriteLog(DateTime.Now, "Command: set database connection string");
                                // Only the config file changes here. gAspConnectionString keeps
                                // its old value until the next DataOperateReq or until init runs
                                // again.
                                ClientBase.WriteInfo("Server", "ConnectionString", parameters[1], appPath + "\\Config.dll");
                                ClientBase.WriteInfo("InstallProperty", "ServerId", parameters[2], appPath + "\\Config.dll");
                                break;
                            case DistributeCommand.SocketCommand.Upgrade:
                                log.WriteLog(DateTime.Now, "Command: starting upgrade");
                                break;
                            case DistributeCommand.SocketCommand.Shutdown:
                                log.WriteLog(DateTime.Now, "Command: server stoped. Client service will stop");
                                // Both flags are cleared before Stop, so the loop exits after this
                                // pass and Quit does not send SetClientStop back to a server that
                                // is shutting down.
                                this.keepalive = false;
                                this.connected = false;
                                this.Stop();
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // A zero-byte read means the server closed the socket. The loop ends and
                        // the service stops.
                        connected = false;
                        keepalive = false;
                        log.WriteLog(DateTime.Now, "Connection closed by server");
                        this.Stop();
                    }
                }
                catch (Exception ex)
                {
                    // Any error in reading or handling a frame ends the loop and stops the whole
                    // service, and the client does not try to reconnect.
                    connected = false;
                    keepalive = false;
                    log.WriteLog(DateTime.Now, "Exception occured while receiving data. Details:" + ex.Message);
                    this.Stop();
                }


            }
        }
        #endregion

        /// <summary>
        /// init must run first because RegisterWithServer needs the server address, SignId, paths
        /// and logger that it loads.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            init();
            RegisterWithServer();
        }

        protected override void OnStop()
        {
            log.WriteLog(DateTime.Now, "Stopping service");
            Quit();
        }
        public calderoClient()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                if (log != null)
                {
                    log.Dispose();
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ServiceName must stay "calderoClient", because init looks up the ImagePath registry
        /// value under that name.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanShutdown = true;
            this.ServiceName = "calderoClient";
        }
    }
}
