/*
 * Runs as a Windows service that coordinates client machines over TCP, driven by settings in a
 * section/key config file and by a database. OnStart calls init, which resolves the folder paths,
 * the sign id, the port, the IP and the connection string, and then FormLoad. FormLoad checks the
 * database, loads and probes the registered clients, starts the listener thread, registers this
 * machine as a client and starts the timer. The listener passes each accepted socket to a new
 * ClientService thread through the shared clientSocket field and the clientTaken event. Each timer
 * tick runs Inspect against the database and periodically re-probes clients. OnStop calls Quit,
 * which notifies the clients and tears down the threads and the listener.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.NetworkInformation;

namespace calderoDistributed
{
	/// <summary>
	/// The background running service.
	/// </summary>
	public class calderoServer : System.ServiceProcess.ServiceBase
	{
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Fires every 1500 ms into timer1_Elapsed; ClientService stops it while a message is
        /// handled and starts it again afterwards.
        /// </summary>
        private System.Timers.Timer timer1;

		#region Fields
        /// <summary>
        /// Default listening port; init overwrites it with the config's Server/port entry and falls
        /// back to 6002 only when that entry is blank.
        /// </summary>
        int gPort = 6002; // The listening port of the service.
		/// <summary>
		/// Comes from the config's Server/ip entry; the listener binds to this address and
		/// StartSelf reports it as this machine's address.
		/// </summary>
		System.Net.IPAddress gServerIp; // The ip of the service.
       string gServerName = String.Empty; // The name of the service.
		private string gAspConnectionString = ""; // The connection string of the service.
		/// <summary>
		/// Reassigned from server.ClientList after each change so that it mirrors the server
		/// object; init sets an empty list so Quit can still loop over it when FormLoad stops
		/// early.
		/// </summary>
		private ArrayList clientList; // Client list.
		/// <summary>
		/// Counts timer ticks: it goes 0→4 over the first four ticks, the fifth tick probes the
		/// clients, and the counter is reset to 0 and incremented to 1, so probing then repeats
		/// every fourth tick (about 6 seconds).
		/// </summary>
		private int times = 0;
		
		/// <summary>
		/// The thread which the service is run.
		/// </summary>
		private System.Threading.Thread clientThread;
		/// <summary> 
		/// The connected client socket.
		/// </summary>
		private System.Net.Sockets.Socket clientSocket;
		/// <summary>
		/// Initiating the service.
		/// </summary>
		private TcpListener serverTcp;
		/// <summary>
		/// The listening thread.
		/// </summary>
		private Thread threadListen;

		/// <summary>
		/// Signalled when a client thread has taken its socket.
		/// </summary>
		private AutoResetEvent clientTaken = new AutoResetEvent(false);
		
		/// <summary>
		/// The service.
		/// </summary>
		private Server server;

		/// <summary>
		/// The log recording object.
		/// </summary>
		private Loger log;
		
		/// <summary>
		/// Whether the client is processing or not.
		/// </summary>
        private bool isProcessing = false;
		
		/// <summary>
		/// The path of the source files.
		/// </summary>
       private string sourcePath = "";
      /// <summary>
      /// Tools folder resolved in init; the install, source and patch paths are all derived from
      /// it.
      /// </summary>
      private string appPath="";
      private string upgradePath = "";
      private string defaultInstallPath = "";
      #endregion

		#region Component Designer generated code
		
		/// <summary> 
		/// Release all resources used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// disposing is true only for an explicit Dispose call, so the managed components are
			// released only then.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The method used to generate the component.
		/// </summary>
		private void InitializeComponent()
		{
            this.timer1 = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.timer1)).BeginInit();
			// 
			// timer1
			// 
            this.timer1.Interval = 1500;
            this.timer1.Elapsed += new System.Timers.ElapsedEventHandler(this.timer1_Elapsed);
			// 
			// calderoServer
			// 
			this.CanShutdown = true;
			this.ServiceName = "calderoServer";
			((System.ComponentModel.ISupportInitialize)(this.timer1)).EndInit();
		}
		
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public calderoServer()
		{
			// This call is required by the Windows.Forms Component Designer.
			InitializeComponent();

            
		}
		
		#region Methods
		/// <summary>
		/// Get current service infomation
		/// </summary>
		private void init()
		{
           // Quotes are stripped from the service's ImagePath so it can be joined with relative
           // segments; with an executable at C:\A\B\Bin\svc.exe, the exe name counts as one folder
           // and the three ".." steps give C:\A\AspApp\Tools.
           string strAppPath=ServerBase.GetServiceKey("calderoServer","ImagePath").Replace("\"",string.Empty);
           appPath = Path.GetFullPath(strAppPath + @".\..\..\..\AspApp\Tools");

           // The same trick from C:\A\AspApp\Tools drops Tools and AspApp, giving C:\A\Unit; the
           // WebData and Patch paths below are built the same way.
           defaultInstallPath = Path.GetFullPath(appPath + @".\..\..\Unit");
            sourcePath = Path.GetFullPath(appPath + @".\..\..\WebData\WebAppData");
            upgradePath = Path.GetFullPath(appPath + @".\..\..\Patch");
          
			// The logger depends on appPath, so every later WriteLog call requires init to have
			// run first.
			log = new Loger(appPath);
			log.WriteLog (System.DateTime.Now, "Starting");
            string iniFile = appPath + "\\Config.dll";

            StringBuilder sbTemp = new StringBuilder(255);
            // An empty SignId makes GetServerSignId create one and write it back, so later starts
            // reuse the same name.
            ServerBase.ReadInfo("InstallProperty", "SignId", "", sbTemp, 255, iniFile);
            gServerName = sbTemp.ToString();
            gServerName = gServerName == string.Empty ? GetServerSignId() : gServerName;

            StringBuilder sbTemp2 = new StringBuilder(255);
            ServerBase.ReadInfo("Server", "port", "", sbTemp2, 255, iniFile);
            // A blank port uses 6002; a non-numeric value throws out of init, and OnStart fails.
            gPort = sbTemp2.ToString().Trim() == string.Empty ? 6002 : Convert.ToInt32(sbTemp2.ToString());
            StringBuilder sbTemp3 = new StringBuilder(255);
            ServerBase.ReadInfo("Server", "ip", "", sbTemp3, 255, iniFile);
            // IPAddress.Parse throws on an empty or malformed entry; no fallback address exists.
            gServerIp = IPAddress.Parse(sbTemp3.ToString());
            string aspPath = Path.GetFullPath(appPath + "\\..\\..");
            // This connection string is shared by every DAL object, is sent to clients and is
            // written into the config file.
            gAspConnectionString = ServerBase.GetConnInfo(aspPath + "\\AspApp\\web.config");
            clientList = new ArrayList ();
		}

        /// <summary>
        /// Generate a new sign id from the host name and the current time, and save it to the config file.
        /// </summary>
        /// <returns>The new sign id</returns>
        private string GetServerSignId()
        {
            // The host name followed by a 14-digit timestamp, so repeated generation on one host
            // yields distinct ids.
            string signId = Dns.GetHostName() + DateTime.Now.ToString("yyyyMMddHHmmss");
            string iniFile = appPath + "\\Config.dll";
            ServerBase.WriteInfo("InstallProperty", "SignId", signId, iniFile);
            return signId;
        }

        /// <summary>
        /// Start the service
        /// </summary>
        private void FormLoad()
		{
            log.WriteLog(System.DateTime.Now, "Checking database connection");
			// A failed database check stops the service before the listener or the timer exists.
			if (!CheckConnection())
			{
                log.WriteLog(System.DateTime.Now, "Can't connect to database, service stoped");
				this.Stop();
				return;
			}
			
            log.WriteLog(System.DateTime.Now, "Updating config.ini");
            string iniFile = appPath + "\\Config.dll";
            ServerBase.WriteInfo("Server", "ConnectionString", gAspConnectionString, iniFile);
            ServerBase.WriteInfo("InstallProperty", "ServerType", "1", iniFile);

            log.WriteLog(System.DateTime.Now, "Getting client list");
            ServerDAL sdal = new ServerDAL (gAspConnectionString);
            // The server object owns the client list and the fail list; clientList only mirrors
            // it.
            server = sdal.GetClientList ();
            clientList = server.ClientList;

            log.WriteLog(System.DateTime.Now, "Detecting client's communication");
            // Unreachable clients are moved to the fail list before any connection is accepted.
            this.DetectClientList ();
           
            log.WriteLog(System.DateTime.Now, "Starting service");
			// Binds to the configured IP only; if Start fails, the exception leaves OnStart.
			IPEndPoint iep = new IPEndPoint (gServerIp, gPort);  
			serverTcp = new TcpListener(iep);
			serverTcp.Start();
            log.WriteLog(System.DateTime.Now, "Service started, begin listening");
			ThreadStart threadDelegate = new ThreadStart (StartListening);
			threadListen = new Thread(threadDelegate);
			// Accepting runs on its own thread so that OnStart can return.
			threadListen.Start();

            log.WriteLog(System.DateTime.Now, "Set self as client service");
            StartSelf();

            log.WriteLog(System.DateTime.Now, "Inspecting database");
            // Enabled last so that Inspect only runs once server exists and self-registration is
            // done.
            this.timer1.Enabled = true;
            this.timer1.Start();

        }

        /// <summary>
        /// Make self a client service for asp calling, put the infomation in the database.
        /// </summary>
        private void StartSelf()
        {
            CommonDAL cDal = new CommonDAL();
            // Registers this machine under its sign id with no endpoint, socket or thread, using
            // the IP list CommonDAL reports.
            ClientInfo ci = new ClientInfo(gServerName, null,null, null,1, "主站服务",cDal.GetIpList());
            // Clearing any fail-list entry before adding keeps the self entry from being treated
            // as failed.
            server.RemoveFromFailList(gServerName);
            server.AddClient(ci);
            clientList = server.ClientList;
            int lastServerId=0;
            double aviableSpace = cDal.GetAvailableSpace(gServerIp.ToString (), defaultInstallPath);
            int siteId = 0;
            ServerDAL sdal = new ServerDAL (gAspConnectionString);
            // Fills lastServerId and siteId by reference; the id is then stored as
            // InstallProperty/ServerId.
            sdal.UpdateServerList(ci, ref lastServerId,ref siteId );

            string iniFile = appPath + "\\Config.dll";
            ServerBase.WriteInfo("InstallProperty", "ServerId", lastServerId.ToString(), iniFile);
            // A service row is inserted only when none matches name, IP, install path and port 80
            // and siteId is 0; an insert failure is only logged.
            if (sdal.GetServiceList(gServerName, gServerIp.ToString(), defaultInstallPath, 80) == 0 && siteId == 0)
            {
                try
                {
                    sdal.InsertServiceList(0,gServerName, gServerIp.ToString(), defaultInstallPath, 80, 1,lastServerId, (float)aviableSpace);
                }
                catch (Exception exc)
                {
                    log.WriteLog (System.DateTime.Now, exc.Message);
                }
            }
        }

		/// <summary>
        /// Checking the availability of database according to connection string.
		/// </summary>
		/// <returns>whether the connection is success or not</returns>
		private Boolean CheckConnection()
		{
			// Stays false unless Open succeeds; errors are logged and never thrown to FormLoad.
			Boolean t = false;
            SqlConnection con = new SqlConnection(gAspConnectionString);
			try
			{    
			    con.Open();
			    con.Close();
			    t = true;
			}
			catch (Exception exc)
			{
                log.WriteLog(System.DateTime.Now, exc.Message);
			    con.Close();
			}
			finally
			{
			    con.Dispose();
			}
			return t;
		}
		
		/// <summary>
		/// Checking client's communication
		/// </summary>
		private void DetectClientList ()
		{
            ServerDAL sdal = new ServerDAL(gAspConnectionString);
			ArrayList al = clientList;
			for (int i = 0; i < al.Count; i ++)
			{
				ClientInfo ci = (ClientInfo) al[i];
                // Clients failing detection are marked by name in the fail list; they are not
                // removed from the list being iterated.
                if (!sdal.DetectClient (ci,gServerName))
				{
                    server.AddToFailList (ci.ClientName);
				}
			}
			clientList = server.ClientList;            
		}

		/// <summary>
		/// Listening the connection event.
		/// </summary>
		private void StartListening ()
		{
			// Runs until the thread is aborted in Quit; accept errors are logged while
			// threadListen is still set, and the loop keeps going.
			while (true)
			{
				try
				{
					Socket client = serverTcp.AcceptSocket ();
					// Hand-off: the socket goes into the shared field, and the loop waits on
					// clientTaken until the new thread has copied it, so the next accept cannot
					// overwrite it before it is read.
					clientSocket = client;
					clientThread = new Thread(new ThreadStart (ClientService));
					clientThread.Start();
					clientTaken.WaitOne();
				}
				catch (Exception exc)
				{
					if (this.threadListen != null)
					{
                        log.WriteLog(System.DateTime.Now, exc.Message);
					}
				}
			}
		}

		/// <summary>
		/// The service of the client.
		/// </summary>
		private void ClientService ()
		{
            CommonDAL cDal = new CommonDAL();
            ServerDAL sdal = new ServerDAL(gAspConnectionString);
			ClientInfo ci = null;
			// Copy first, then Set, which releases the listener to accept again.
			Socket client = clientSocket;
			clientTaken.Set();
			Boolean isListening = true;
			while (isListening)
			{
				byte[] clientMessage = new byte[1024];
				int messageLength = 0;
				try
				{
					// Only the bytes already available are read; a count of zero loops straight
					// back, so the thread polls until data arrives.
					messageLength = client.Available;
					client.Receive (clientMessage, 0, messageLength, SocketFlags.None);
					if (messageLength == 0)
					{
						continue;
					}
				}
				catch (Exception exc)
				{
					// If the connection had been registered (ci set), it is marked as not in use,
					// updated in the database and removed from server before the socket closes and
					// the loop ends.
					if ( clientThread != null && client != null)
					{
						if (ci != null)
						{
							ci.OnUsing = 0;
							sdal.UpdateServerList(ci);
							server.DeleteClient (ci);
							clientList = server.ClientList;
						}
                        log.WriteLog(System.DateTime.Now, @"Information received from " + client.RemoteEndPoint.ToString() + " is incorrect. Details:" + exc.Message);
						client.Shutdown(System.Net.Sockets.SocketShutdown.Both);
						client.Close();
					}
					break;
				}
				// Stopping the timer keeps Inspect from running while this message is handled;
				// every path that continues restarts it.
				timer1 .Stop();
				string message = cDal.convertToString (clientMessage, messageLength);
				string [] clientMessages = message.Split ('|');
				int commandId;
				// A message needs at least four '|' fields and a numeric first field: command id,
				// client name, install path and IP list, plus available space for
				// ConnectionSucess.
				if (clientMessages.Length < 4 || !int.TryParse(clientMessages[0], out commandId))
				{
                    log.WriteLog(System.DateTime.Now, @"Information received from " + client.RemoteEndPoint.ToString() + " is incorrect.");
					timer1.Start();
					continue;
				}
				EndPoint ep = client.RemoteEndPoint;
				// Rebuilt for every message with the current socket and the current thread, so
				// ClientThread is this very thread.
				ci = new ClientInfo (clientMessages[1], ep, client, Thread.CurrentThread,1,("子站服务_" + clientMessages[1]),clientMessages[3]);
				int retId = 0;
				int retSiteId = 0;

               // An id that matches no case runs no branch, and the loop simply reads again.
               DistributeCommand.SocketCommand socketCommand = (DistributeCommand.SocketCommand)commandId;

               switch (socketCommand)
				{
                    case DistributeCommand.SocketCommand.ApplyOrderId:
                       log.WriteLog(System.DateTime.Now, @"Client " + ci.ClientName + " Applies SignId");
                       // The reply carries the command id, the client name and a 14-digit
                       // timestamp; afterwards the socket is closed and this thread aborts itself,
                       // ending ClientService.
                       sdal.SendToClient(Convert.ToInt32(DistributeCommand.SocketCommand.ApplyOrderId) + "|" + ci.ClientName + "|" + DateTime.Now.ToString(@"yyyyMMddHHmmss"), ci);
                       ci.ClientSocket.Blocking = true;
						 ci.ClientSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
						 ci.ClientSocket.Close();
						 ci.ClientThread.Abort();
					   break;
					// Only closes the socket and aborts this thread; receiving the command is the
					// whole test.
					case DistributeCommand.SocketCommand.TestConnection:
                        log.WriteLog(System.DateTime.Now, @"Client “" + ci.ClientName + "”tests connection");
						ci.ClientSocket.Blocking = true;
						ci.ClientSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
						ci.ClientSocket.Close();
						ci.ClientThread.Abort();
						break;
                    case DistributeCommand.SocketCommand.movesites:
                        log.WriteLog(System.DateTime.Now, @"Movesites tools “" + ci.ClientName + "” is running");
                        try
                        {
                            // Sends the folder two levels above appPath; a send failure is logged
                            // and the connection still closes.
                            sdal.SendToClient(Convert.ToInt32(DistributeCommand.SocketCommand.movesites) + "|" + Path.GetFullPath(appPath + @"\..\..") , ci);
                        }
                        catch (Exception e)
                        {
                            log.WriteLog(System.DateTime.Now, @"Exception occured while running movesites tool. Details:" + e.Message);
                        }
                        ci.ClientSocket.Blocking = true;
                        ci.ClientSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                        ci.ClientSocket.Close();
                        ci.ClientThread.Abort();

                        break;
					// Reading clientMessages[4] inside the try means a four-field message throws
					// there and falls into the catch, which marks the client as not in use.
					case DistributeCommand.SocketCommand.ConnectionSucess: // When client touched the service successfull.
                        log.WriteLog(System.DateTime.Now, @"Client “" + ci.ClientName + "” connected successfull");
					    server.AddClient (ci);
						server.RemoveFromFailList (ci.ClientName);
						clientList = server.ClientList;

                        log.WriteLog(System.DateTime.Now, @"Sending database connection string to client“" + ci.ClientName + "”");
                        try
                        {
							string addressFamily = ((IPEndPoint)ci.ClientSocket.RemoteEndPoint).Address.ToString ();
							double aviableSpace = Convert.ToDouble (clientMessages[4]);
                            

                            sdal.UpdateServerList(ci, ref retId,ref retSiteId);
							// retId from UpdateServerList is sent back with the connection string
							// so the client learns its server id.
							sdal.SendToClient(Convert.ToInt32(DistributeCommand.SocketCommand.ConnectionString) + "|" + gAspConnectionString + "|" + retId.ToString(),ci);
							// Same insert rule as StartSelf, but with the client-reported install
							// path and the socket's remote IP.
							if (sdal.GetServiceList(ci.ClientName,addressFamily,clientMessages[2], 80) == 0 && retSiteId ==0)
							{
								sdal.InsertServiceList(0,ci.ClientName, addressFamily, clientMessages[2], 80, 1,retId,(float) aviableSpace);
							}
						}
						catch (Exception exc)
						{
							ci.OnUsing = 0;
							sdal.UpdateServerList(ci);
                            log.WriteLog(System.DateTime.Now, @"Exception occured while sending connection string to client“" + ci.ClientName + "”. Details:" + exc.Message);
						}
						break;
					// The normal exit: the client is removed and marked unused, and isListening
					// ends the loop after the timer restarts.
					case DistributeCommand.SocketCommand.Close: // When client closed the connection.
                        log.WriteLog(System.DateTime.Now, @"client“" + ci.ClientName + "” is closed");
				        server.DeleteClient (ci);
						clientList = server.ClientList;
						ci.OnUsing = 0;
						sdal.UpdateServerList (ci);
						ci.ClientSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
						ci.ClientSocket.Close();
						isListening = false;
						break;
				}
				timer1.Start();
			}
		}

		/// <summary>
		/// Close all connections and abort the service
		/// </summary>
		private void Quit ()
		{
            log.WriteLog(System.DateTime.Now, @"Service closed");
            log.WriteLog("*************************************************************************");
            log.Dispose();
            // Stopped before the clients are notified so that no Inspect tick overlaps shutdown.
            this.timer1.Stop();
			for (int i = 0; i < clientList.Count; i ++)
			{
                ServerDAL sdal = new ServerDAL(gAspConnectionString);
				ClientInfo ci = (ClientInfo) clientList [i];
				// Only in-use clients get "Transfer|Server Closed" (if still connected) and are
				// marked unused in the database.
				if (ci.OnUsing == 1)
				{
					if (ci.IsConnected)
					{
						try
						{
							sdal.SendToClient (Convert.ToInt32(DistributeCommand.SocketCommand.Transfer) + "|Server Closed", ci);
						}
						catch (Exception exc)
						{
                            log.WriteLog(System.DateTime.Now, @"Exception occured while sending info to client“" + ci.ClientName + "” before exiting service. Details:" + exc.Message);
						}
					}
					ci.OnUsing = 0;
					sdal.UpdateServerList (ci);
				}
			}
			
			// clientThread and clientSocket hold only the most recently accepted connection.
			if (clientThread != null)
			{
				clientThread.Abort ();
				clientThread = null;
			}	
			if (threadListen != null)
			{
				threadListen.Abort();
				threadListen = null;
			}
			if (serverTcp != null)
			{
				serverTcp.Stop();
                serverTcp = null;
			}
			if (clientSocket != null)
			{
				// Close(5) allows up to five seconds for queued data to be sent before the socket
				// closes.
				clientSocket.Close(5);
				clientSocket = null;
			}
		}
		
		/// <summary>
		/// Inspecting the command from asp
		/// </summary>
		public void Inspect ()
		{
            ServerDAL sdal = new ServerDAL(gAspConnectionString);
            // Passes the fail list's field set to the query; each returned row names the server
            // that should run a command.
            DataSet ds = sdal.InspectAsp(server.GenenateFailListFieldSet());
			if (ds.Tables[0].Rows.Count != 0)
			{
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					string serverName = dr["serverName"].ToString ();
					// Names are compared trimmed and case-insensitively against this machine's
					// sign id to decide between running locally and forwarding.
					if (serverName.ToLower().Trim () == gServerName.ToLower().Trim())
					{
                        log.WriteLog(System.DateTime.Now, @"Inspected command of “" + serverName + "” for executing");

						// Timer ticks can overlap, so isProcessing lets only one local command
						// run; ExecuteCommand receives it by reference.
						if  (!isProcessing)
						{
							isProcessing = true;
                            CommonDAL cDal = new CommonDAL();
                            log.WriteLog(System.DateTime.Now, @"Self “" + serverName + "” executes the command");
                            try
                             {
                                 cDal.ExecuteCommand(gAspConnectionString, sourcePath, serverName, ref isProcessing);
                                 log.WriteLog(System.DateTime.Now, @"Command of Self “" + serverName + "” is executed");
                             }
                             catch(Exception e)
                             {
                                 // Reset before rethrowing so that later ticks are not blocked;
                                 // timer1_Elapsed logs the exception.
                                 isProcessing = false;
                                 log.WriteLog(System.DateTime.Now, @"Exception occured while command of self “" + serverName + "”is being executed. Details:" + e.Message);
                                 throw;
                             }
							isProcessing = false;
						}
					}
					else
					{
                        log.WriteLog(System.DateTime.Now, @"Inspected command of client “" + serverName + "” for executing");

                        try
						{
                            log.WriteLog(System.DateTime.Now, @"Inform client “" + serverName + "” to execute the command");
                            // Other servers are told through their registered socket with a
                            // Message command that carries the connection string.
                            sdal.SendToClient(Convert.ToInt32(DistributeCommand.SocketCommand.Message) + "|" + gAspConnectionString, server.GetClientByClientName(serverName));
						}
						catch (Exception exc)
						{
                            log.WriteLog(System.DateTime.Now, "Exception occured while command of client “" + serverName + "”is being executed. Details:" + exc.Message);
							// On a send failure the server is added to the fail list and the
							// exception is rethrown, which skips the remaining rows for this tick.
							server.AddToFailList (serverName);
							throw exc;
						}
					}
				}
			}		
            

		}
		#endregion

		#region Duty functions
		/// <summary>
		/// Initiating all the variables in the service
		/// </summary>
		/// <param name="args"></param>
		protected override void OnStart(string[] args)
		{
            init(); // Initiating the varialbes used in the service
            // FormLoad uses the paths, the logger and the connection string that init sets, so
            // this order is required.
            FormLoad(); // Loading the service
		}
		
		/// <summary>
		/// Stop the service
		/// </summary>
		protected override void OnStop()
		{
            Quit(); // Stop the service
		}

        /// <summary>
        /// Check the database on every timer tick
        /// </summary>
		private void timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			
			try
			{
				// Inspect errors are logged here so that the tick still reaches the detection
				// counter below.
				Inspect ();
			}
			catch (Exception exc)
			{
                log.WriteLog(System.DateTime.Now, exc.Message);
			}
			
			if (times == 4)
			{
				try 
				{
					this.DetectClientList ();
				}
				catch (Exception exc)
				{
                    log.WriteLog(System.DateTime.Now, exc.Message);
				}
				times = 0;
			}
			times ++;
		}
		#endregion
    }
}
